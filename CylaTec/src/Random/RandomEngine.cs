using System; 

namespace CylaTec.Random
{
	/// <summary> 
	/// RandomEngine is the base class for pseudo-random number generators which are able to generate random integers (32 bit and 64 bit unsigned integers) and double precision floating point numbers in the interval [0, 1). 
	/// 
	/// </summary>
	[CLSCompliant(false)]
	public abstract class RandomEngine
	{
		private const Double IntToDoubleMultiplier = 4.656612873077393E-10;



		/// <summary> 
		/// Returns a 32 bit unsigned random number. 
		/// </summary>
		public abstract uint NextUInt();


		protected RandomEngine()
		{
		}
		/// <summary> 
		/// Returns a random number in the interval [0.0, 1.0). <tt>double d = randomGenerator.NextDouble();</tt> 
		/// </summary>
		public Double NextDouble()
		{
			// The shift keeps 31 bits, so the cast to int is non-negative and the product stays
			// below 1.
			return ((int)(NextUInt() >> 1)) * IntToDoubleMultiplier;
		}

		/// <summary> 
		/// Returns a 64 bit unsigned random number; <tt>ulong l = randomGenerator.NextLong();</tt> 
		/// </summary>
		public ulong NextULong()
		{
			// The first draw becomes the high 32 bits and the second the low 32 bits.
			return (((ulong)NextUInt())&0xffffffff) << 32 | (((ulong)NextUInt())&0xffffffff);
		}
	}
}
