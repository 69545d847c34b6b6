namespace CylaTec.Maths.Polynomials
{
    /// <summary>
    /// Base of the tools that split two objects into a common factor and what is left of each:
    /// left = Common * Left, right = Common * Right.
    /// </summary>
    public abstract class Simplifying<T> where T : class
    {
        protected T m_left;
        protected T m_right;
        protected T m_common;

        protected Simplifying()
        {
        }

        /// <summary>
        /// Looks for a common factor; true when one is found.
        /// </summary>
        public abstract bool Simplify(T left, T right);

        protected void clear()
        {
            m_left = null;
            m_right = null;
            m_common = null;
        }

        public T Left
        {
            get { return m_left; }
        }

        public T Right
        {
            get { return m_right; }
        }

        public T Common
        {
            get { return m_common; }
        }
    }
}
