/*
 * COM contract for an ARIMA model: a name, an innovation variance, and AR, differencing and MA
 * polynomials, with arithmetic that combines models or adds variance, plus cloning and conversion.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IArimaModel
	{
		string Name
		{
			get; set;
		}
		IArimaModel Convert();
		double InnovationVariance
		{
			get; set;
		}
		IPolynomial AR
		{
			get;
		}
		IPolynomial D
		{
			get;
		}
		IPolynomial MA
		{
			get;
		}
		void Set(ref double[] ar, ref double[] d, ref double[] ma, double var);
		IArimaModel Plus(IArimaModel model);
		IArimaModel Minus(IArimaModel model);
		IArimaModel Plus(double var);
		IArimaModel Minus(double var);
		double DoCanonical();
		IArimaModel Clone();
		string ToString();
	}
}
