using System;
using CylaTec.Maths.LinearFilters;
using CylaTec.Random;
using CylaTec.Data;


namespace CylaTec.Arima
{

	/// <summary>
	/// The <c>ArimaModelBuilder</c> implements a series of functions related to the building and running
	/// of ARIMA models.
	/// </summary>
	public sealed class ArimaModelBuilder
	{
		/// <summary>
		/// The class constructor.
		/// </summary>
		public ArimaModelBuilder()
		{
		}

		/// <summary>
		/// Create and ARIMA object based on an AR <see cref="BFilter"/>, an MA <see cref="BFilter"/>, and a variance scalar.
		/// </summary>
		/// <param name="ar">An AR <see cref="BFilter"/></param>
		/// <param name="ma">An MA <see cref="BFilter"/></param>
		/// <param name="var">The variance.</param>
		/// <returns>An <see cref="ArimaModel"/>.</returns>
		/// <example>
		/// <code>
		/// imp = new ArimaModelBuilder();
		/// mdl = imp.CreateModel(bar, bma, Math.Pow(0.08748692, 2.0));
		/// </code>
		/// </example>
		public ArimaModel CreateModel(BFilter ar, BFilter ma, double var)
		{
			// The differencing filter is the constant 1, so no unit roots are split out of the AR
			// part and the model is built without differencing.
			BFilter d = new BFilter(0);
			BFilter ar2 = ar.DoStationary(d);

			// Normalize rescales each polynomial and returns the factor it removed; the variance
			// is scaled by (mad/ard)^2 so the process itself is unchanged, e.g. mad 2 and ard 4
			// multiply var by 0.25.
			double ard = ar2.Normalize();
			double mad = ma.Normalize();

			return new ArimaModel(ar2, d, ma, var * mad / ard * mad / ard);
		}

		/// <summary>
		/// Simulates <c>n</c> values of an <see cref="IArimaModel"/>, after dropping an initial run of draws.
		/// </summary>
		/// <param name="arima">An <see cref="IArimaModel"/></param>
		/// <param name="n">The number of generated variables.</param>
		/// <returns>An array of generated data.</returns>
		/// <remarks>Generation involves making regular draws at generating function:<br/>
		/// y[t] = sum(ma[i]*res[t-i]) - sum(ar[j]*y[t-j]) + noise for i=0,...,Q1 j=1,...,P1.
		/// <para>
		/// Note that noise is where random draws are made.</para>
		/// </remarks>
		public double[] Generate(IArimaModel arima, int n)
		{
			double std = System.Math.Sqrt(arima.InnovationVariance);
			// The local names are swapped: "ma" holds the AR coefficients and "ar" the MA ones;
			// the loops below rely on this swap.
			double[] ma = arima.AR.Coefficients;
			double[] ar = arima.MA.Coefficients;
			// resum1 keeps the last Q past innovations and arsum1 the last P past outputs, newest
			// at index 0.
			double[] resum1 = new double[ar.Length - 1];
			double[] arsum1 = new double[ma.Length - 1];
			double[] y0 = new double[n];

			// The AR history is seeded with normal draws around m_startmean when a spread is set,
			// else with the constant mean when it is nonzero, else left at zero.
			if (m_startstdev != 0)
				for (int i = 0; i < arsum1.Length; i++)
					arsum1[i] = g_rnd.Normal((double)m_startmean, (double)m_startstdev);
			else if (m_startmean != 0)
				for (int i = 0; i < arsum1.Length; i++)
					arsum1[i] = (double)m_startmean;

			// The first m_ndrop values are burn-in and are discarded so the starting values have
			// little effect on the returned series.
			for (int g = 0; g < n + m_ndrop; g++)
			{
				double z = g_rnd.Normal(0, std);
				double v = z * ar[0];

				for (int i = 1; i < ar.Length; i++)
					v = v + resum1[i - 1] * ar[i];

				for (int i = 1; i < ma.Length; i++)
					v = v - arsum1[i - 1] * ma[i];

				// Dividing by the leading AR coefficient allows an AR polynomial whose first term
				// is not 1.
				v = v / ma[0];

				if (g >= m_ndrop)
					y0[g - m_ndrop] = v;

				// Shift the histories one step older before storing the current innovation and
				// output at index 0.
				for (int i = resum1.Length - 1; i > 0; i--)
					resum1[i] = resum1[i - 1];

				if (resum1.Length > 0)
					resum1[0] = z;

				for (int i = arsum1.Length - 1; i > 0; i--)
					arsum1[i] = arsum1[i - 1];

				if (arsum1.Length > 0)
					arsum1[0] = v;
			}

			return y0;
		}

		/// <summary>
		/// The randomizer is static, so all builder instances draw from one shared stream.
		/// </summary>
		private static StochasticRandomizer g_rnd = new StochasticRandomizer();
		private int m_ndrop = 1000;
		private int m_startmean = 100;
		private int m_startstdev = 5;


		/// <summary>
		/// Generates a series for a given <see cref="IArimaModel"/> using initial MA and AR values
		/// plus given residuals.
		/// </summary>
		/// <param name="arima">An <see cref="IArimaModel"/></param>
		/// <param name="y0">Initial AR values.</param>
		/// <param name="e0">Initials MA values.</param>
		/// <param name="res">The residuals driving the generation.</param>
		/// <returns>An array of generated data.</returns>
		/// <remarks>Generation involves making regular draws at generating function:<br/>
		/// y[t] = sum(ma[j]*e[t-j]) - sum(ar[i]*y[t-i]) + noise for i=1,...,P1 j=0,...,Q1.
		/// </remarks>
		public double[] Generate(IArimaModel arima, RC y0, RC e0, RC res)
		{
			// Same swap as in the simulating overload: "ma" holds AR and "ar" holds MA
			// coefficients.
			double[] ma = arima.AR.Coefficients;
			double[] ar = arima.MA.Coefficients;
			double[] resum1 = new double[ar.Length - 1];
			double[] arsum1 = new double[ma.Length - 1];

			// e0 and y0 must hold at least Q and P values, newest first, to fill the histories.
			e0.CopyTo(resum1, 0);
			y0.CopyTo(arsum1, 0);

			double[] y0gen = new double[res.Length];

			// One output value per residual; there is no burn-in here, so the result depends on y0
			// and e0.
			for (int g = 0; g < res.Length; g++)
			{
				double z = res[g];
				double v = z * ar[0];

				for (int i = 1; i < ar.Length; i++)
					v = v + resum1[i - 1] * ar[i];

				for (int i = 1; i < ma.Length; i++)
					v = v - arsum1[i - 1] * ma[i];

				v = v / ma[0];

				y0gen[g] = v;

				for (int i = resum1.Length - 1; i > 0; i--)
					resum1[i] = resum1[i - 1];

				if (resum1.Length > 0)
					resum1[0] = z;

				for (int i = arsum1.Length - 1; i > 0; i--)
					arsum1[i] = arsum1[i - 1];

				if (arsum1.Length > 0)
					arsum1[0] = v;
			}

			return y0gen;
		}
		/// <summary>
		/// Computes the residual series for an <see cref="IArimaModel"/>.
		/// </summary>
		/// <param name="arima">The <see cref="IArimaModel"/> to be used in the computation.</param>
		/// <param name="y">The data of the series.</param>
		/// <param name="y0">A set of initial autoregressive values<br/><i>e.g.</i> the 1st P will be used in the computation.</param>
		/// <param name="a0">A set of initial moving average values.</param>
		/// <returns>The residuals.</returns>
		public double[] Residuals(IArimaModel arima, RC y, RC y0, RC a0)
		{
			double[] res = new double[y.Length];

			// Copies are taken so the caller's initial values are not changed by the shifting
			// below.
			double[] y0_ = new double[y0.Length];
			double[] a0_ = new double[a0.Length];
			if (y0_.Length > 0)
				y0.CopyTo(y0_, 0);
			if (a0_.Length > 0)
				a0.CopyTo(a0_, 0);

			double[] ar = arima.AR.Coefficients;
			double[] ma = arima.MA.Coefficients;

			int ary = ar.Length - 1;
			int may = ma.Length - 1;

			// Here the histories are ordered oldest first: index ary-1 is the latest y, which
			// multiplies ar[1].
			for (int t = 0; t < res.Length; t++)
			{
				double v = y[t];
				for (int i = 0; i < ary; i++)
					v += ar[ary - i] * y0_[i];
				for (int i = 0; i < may; i++)
					v -= ma[may - i] * a0_[i];

				res[t] = v;

				for (int j = 1; j < ary; j++)
					y0_[j - 1] = y0_[j];
				if (ary > 0)
					y0_[ary - 1] = y[t];

				for (int j = 1; j < may; j++)
					a0_[j - 1] = a0_[j];
				if (may > 0)
					a0_[may - 1] = v; 
			}

			return res;
		}
	}
}
