/*
 * Wraps a rational filter and an innovation variance as a linear model that always reports itself
 * as stationary and invertible. DoStationary builds a new model whose backward and forward
 * denominators have passed through their own DoStationary step. The autocovariance generating
 * function is formed from the numerator weights over the product of both denominators.
 */
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
namespace CylaTec.Arima{
	public class LinearModel : AbstractLinearModel{
		private RFilter m_rf;
		private double m_var = 1d;

		public LinearModel(RFilter rf, double @var){
			m_rf = rf;
			m_var = @var;
		}

		public LinearModel(LinearModel lm){
			m_rf = lm.m_rf;
			m_var = lm.m_var;
		}

		public override IRFilter Filter{
			get{
				return m_rf;
			}
		}

		public override bool IsStationary{
			get{
				return true;
			}
		}

		public override bool IsInvertible{
			get{
				return true;
			}
		}

		public override bool IsNull{
			get{
				return m_var == 0d;
			}
		}

		public LinearModel DoStationary(){
			RBFilter rb = m_rf.RBFilter;
			BFilter bur = new BFilter(0);
			BFilter bden = (BFilter)rb.Denominator;
			bden = bden.DoStationary(bur);
			RFFilter rff = m_rf.RFFilter;
			FFilter fur = new FFilter(0);
			FFilter fden = (FFilter)rff.Denominator;
			fden = fden.DoStationary(fur);
			// The numerator is kept unchanged, and only the two denominators are replaced.
			RFilter rf = new RFilter(m_rf.Numerator, bden, fden);
			return new LinearModel(rf, m_var);
		}

		public override double InnovationVariance{
			get{
				return m_var;
			}
		}

		public override object Clone(){
			return new LinearModel(this);
		}

		protected override ACGF InitAcgf(){
			RFilter rf = (RFilter)Filter;
			Polynomial num = new Polynomial(rf.Numerator.Weights);
			Polynomial bden = new Polynomial(((BFilter)rf.RBFilter.Denominator).Coefficients);
			Polynomial fden = new Polynomial(((FFilter)rf.RFFilter.Denominator).Coefficients);
			// The backward and forward denominators are multiplied into a single polynomial that
			// is paired with the numerator and the variance.
			return ACGF.Promote(num.Coefficients, (bden * fden).Coefficients, InnovationVariance);
		}
	}
}
