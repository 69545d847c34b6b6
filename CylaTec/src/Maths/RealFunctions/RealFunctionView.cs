/*
 * Builds a two-axis view of a real function around a chosen point. The point is copied, one
 * RealfunctionViewParameter is made per coordinate with a window of one unit on each side, and the
 * function value at the point is stored as Optimum. Setting Function or Point reruns initialize,
 * which also resets the view axes to the first one or two coordinates. Value then evaluates the
 * function at a copy of the point in which only the two axis coordinates are replaced. It returns
 * NaN instead of failing when the view is incomplete, the modified point is outside the domain, or
 * evaluation throws.
 */
using System;

namespace CylaTec.Maths.RealFunctions
{
    /// <summary>
    /// Real functions bounds definition.
    /// </summary>
    public class RealfunctionViewParameter
    {
        private string m_name;
        private double m_optimum;
        private double m_lbound;
        private double m_ubound;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public double Optimum
        {
            get { return m_optimum; }
            set { m_optimum = value; }
        }

        public double LBound
        {
            get { return m_lbound; }
            set { m_lbound = value; }
        }

        public double UBound
        {
            get { return m_ubound; }
            set { m_ubound = value; }
        }
    }

    /// <summary>
    /// A simple RealFunction definition.
    /// </summary>
    public class RealFunctionView
    {
        private int m_x;
        private int m_y;

        private double m_optimum;

        private IRealFunction m_function;
        private ParametersSet m_point;
        private RealfunctionViewParameter[] m_params;

        public RealFunctionView()
        {
        }

        public RealFunctionView(IRealFunction fn, IRParametersSet point)
        {
            m_function = fn;
            m_point = new ParametersSet(point);
            initialize();
        }

        public IRealFunction Function
        {
            get { return m_function; }
            set { m_function = value; initialize(); }
        }

        public IRParametersSet Point
        {
            get { return m_point; }
            set { m_point = new ParametersSet(value); initialize(); }
        }

        public RealfunctionViewParameter Parameter(int idx)
        {
            return m_params[idx];
        }

        public double Optimum
        {
            get { return m_optimum; }
        }

        /// <summary>
        /// Every path ends with x and y stored as the axes, and the indices are not checked here.
        /// Value ignores any axis outside 0..Count-1, so -1 marks an unused axis.
        /// </summary>
        public void SetViewAxis(int x, int y)
        {
            if (x == m_x && y == m_y)
                return;
            if (x == m_y && y == m_x)
            {
                m_x = x;
                m_y = y;
                return;
            }
            m_x = x;
            m_y = y;
        }

        /// <summary>
        /// this is the function's value at point which is specified by xval and yval. These replace the axis values at the current point. This is intended to enable
        /// retraction / extraction away from the optimum. The caller would then be able to set up a plot.
        /// </summary>
        /// <param name="xval"></param>
        /// <param name="yval"></param>
        /// <returns></returns>
        public double Value(double xval, double yval)
        {
            if (m_point == null || m_function == null)
                return double.NaN;

            // Working on a copy leaves m_point unchanged, so each call in a plotting grid starts
            // from the same point. For example, with point (2, 5, 7) and axes 0 and 1, Value(3, 4)
            // evaluates (3, 4, 7).
            ParametersSet p = new ParametersSet(m_point);
            if (m_x >= 0 && m_x < p.Count)
                p[m_x] = xval;
            if (m_y >= 0 && m_y < p.Count)
                p[m_y] = yval;

            if (!m_function.Domain.CheckBoundaries(p))
                return double.NaN;

            // Any exception from Evaluate becomes NaN, so a caller sampling a grid gets gaps
            // rather than an aborted plot.
            try
            {
                return m_function.Evaluate(p).Value;
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Does nothing until both a function and a point are set. Until then m_params stays null
        /// and Optimum stays 0.
        /// </summary>
        private void initialize()
        {
            if (m_function == null || m_point == null)
                return;

            m_params = new RealfunctionViewParameter[m_point.Count];
            for (int i = 0; i < m_params.Length; ++i)
            {
                RealfunctionViewParameter p = new RealfunctionViewParameter();
                p.Optimum = m_point[i];
                // The default window is the coordinate plus or minus 1; a value of 2.5 gives
                // bounds 1.5 and 3.5.
                p.LBound = m_point[i] - 1;
                p.UBound = m_point[i] + 1;
                p.Name = "Parameter " + (i + 1).ToString();
                m_params[i] = p;
            }
            // A point with no coordinates has no axes, one coordinate uses only x, and two or more
            // use the first two coordinates.
            if (m_point.Count == 0)
            {
                m_x = -1;
                m_y = -1;
            }
            else if (m_point.Count == 1)
            {
                m_x = 0;
                m_y = -1;
            }
            else
            {
                m_x = 0;
                m_y = 1;
            }

            // Unlike Value, this evaluation is not guarded, so an exception here reaches the
            // constructor or the property setter.
            m_optimum = m_function.Evaluate(m_point).Value;
        }
    }

}
