/*
 * Backtracking line search: it tries the start step capped at StepMax and multiplies it by 0.5
 * until the function value drops below its value before the search. For example, a start of 1
 * tries 1, 0.5, 0.25 and so on. It returns false once the step falls to 1e-9 or below, and true at
 * once when StepMax is below 1e-9.
 */
namespace CylaTec.Maths.RealFunctions.BFGS
{
    public class SimpleLineSearch:ILineSearch
    {
        private double m_eps = 0.000000001;
        private double m_fac = 0.5;

        public SimpleLineSearch()
        {
        }
        public ILineSearch Exemplar() {
            return new SimpleLineSearch();
        }
       
        public bool Optimize(ILineFunction fn, double start)
        {
            double mx = fn.StepMax;
            if (mx < m_eps)
                return true;
            double stp = start;
            if (stp > mx)
                stp = mx;
            double start_f = fn.Value;
            do
            {
                fn.Step = stp;
                if (fn.Value < start_f)
                    return true;
                stp *= m_fac;
            }
            while (stp > m_eps);
            return false;
        }
    }
}
