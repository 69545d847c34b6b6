using System;

namespace CylaTec.Maths
{
	/// <summary>
	/// A Fast Fourier Transform class
	/// </summary>
	public class FFT
	{
		/// <summary>
		/// Performs a Fast Fourier Transform on an input
		/// </summary>
		/// <param name="data">The data</param>
		public void Transform(Complex[] data)
		{
			transform(data, false);
		}

		/// <summary>
		/// Performs the inverse Fast Fourier Transform on an input
		/// </summary>
		/// <param name="data">The data</param>
		public void BackTransform(Complex[] data)
		{
			transform(data, true);
		}

		/// <summary>
		/// Executes a fast fourier transform
		/// </summary>
		/// <param name="data">The data to transform</param>
		/// <param name="back">Whether we should transform back the data</param>
		private void transform(Complex[] data, bool back)
		{
			// The length must be a power of two for the bit-reversal and butterfly passes. Only 16
			// twiddle angles are precomputed, so n can be at most 2^16.
			int n = data.Length;

			// Swap the values according to the "flip a binary number" concept
			int j = 0;
			int k = 0;
			// k holds the bit-reversed index of i. Swapping only when k > i makes each pair swap
			// exactly once.
			for(int i = 0; i < n; i++)
			{
				// Is this the one which starts the "rotation"?
				// If so, swap it with the one that is
				// indicated by the "flipped" number
				if((k > i))
				{
					swap(data, i, k);
				}
				// Increments k in bit-reversed order: clear high set bits, then set the first
				// clear one.
				for(j = (n >> 1); ((j >= 1) && (k >= j)); j >>= 1)
				{
					k -= j;
				}
				k += j;
			}

			// Do the magic...!
			int l = 1;
			int m = 0;
			while(l < n)
			{
				int i = (l << 1);
				// Stage m uses the angle 2π/2^(m+1). The inverse transform flips the sine sign,
				// which conjugates the twiddle factor.
				Complex e = Complex.Cart( CosArray[m], (back) ? -SinArray[m] : SinArray[m]);
				Complex u = Complex.Cart( 1, 0);
				for(k = 0; k < l; k++)
				{
					// Calculate the "synthetic" values
					for(j = k; j < n; j+=i)
					{
						int j0 = j + l;
						Complex t = u*data[j0];
						Complex tj = data[j];
						data[j] = tj + t;
						data[j0] = tj - t;
					}
					// Advances the twiddle to e^k for the next butterfly offset.
					u *= e;
				}
				l = i;
				m++;
			}

			if(back)
			{
				// Only the inverse transform scales by 1/n, so Transform followed by BackTransform
				// returns the input.
				double r = 1.0/n;
				for(int i = 0; i < n; i++)
				{
					data[i] = data[i]*r;
				}
			}
		}

		/// <summary>
		/// Pre-calculated Cosinus arrays
		/// </summary>
		static private double[] CosArray = new double[16];
		
		/// <summary>
		/// Pre-calculated Sinus arrays
		/// </summary>
		static private double[] SinArray = new double[16];

		/// <summary>
		/// static class constructor, enabling pre-calculated
		/// sinus/cosinus pairs to be calculated which are
		/// of sufficient precisions as sizes increase. This
		/// may prove faster than static calculation in the for-loop
		/// in some cases. These pre-calculated values will be used
		/// 
		/// Note that the calculations depend on the 
		/// Math.Cos(2*Math.PI/2), Math.Cos(2*Math.PI/4), Math.Cos(2*Math.PI/8), ... etc
		/// </summary>
		static FFT()
		{
			double p2pi = 2.0*Math.PI;
			double div = 2.0;
			for(int i = 0; i < CosArray.Length; i++)
			{
				CosArray[i] = Math.Cos(p2pi/div);
				SinArray[i] = Math.Sin(p2pi/div);
				div *= 2;
			}
		}

		/// <summary>
		/// Swaps the values of a[i] and a[j]
		/// </summary>
		/// <param name="a">The array</param>
		/// <param name="i">The first element</param>
		/// <param name="j">The second element</param>
		private static void swap(Complex[] a, int i, int j)
		{
			Complex t = a[i];
			a[i]=a[j];
			a[j]=t;
		}
	}
}
