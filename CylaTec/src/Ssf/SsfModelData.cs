using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// object that contains dependent and independent data
    /// (reused all over the place!)
    /// </summary>
    public class SsfModelData
    {
        /// <summary>
        /// Constructs a new instance.
        /// <param name="data">Dependent data</param>
        /// <param name="X">The design matrix</param>
        /// <param name="DiffuseX">The location of diffuse values</param>
        /// </summary>
        public SsfModelData(ISsfData data, SubMatrix X, int[] DiffuseX)
        {
            // Stored by reference, with no cloning, so changes made by the caller are visible
            // here.
            this.m_data = data;
            this.m_x = X;
            this.m_idiffuse = DiffuseX;
        }

        /// <summary>
        /// Copy constructor (shallow)
        /// </summary>
        public SsfModelData(SsfModelData model)
        {
            // Shallow copy: both instances share the data, the design matrix and the diffuse-index
            // array.
            this.m_data = model.m_data;
            this.m_x = model.m_x;
            this.m_idiffuse = model.m_idiffuse;
        }

        /// <summary>
        /// Returns the data
        /// </summary>
        public ISsfData Data
        {
            get
            {
                return m_data;
            }
        }

        /// <summary>
        /// Returns the non-dependent data (design matrix)
        /// </summary>
        public SubMatrix X
        {
            get
            {
                return m_x;
            }
        }

        /// <summary>
        /// Returns indexes to the diffuse data if any and null otherwise
        /// </summary>
        public int[] DiffuseX
        {
            get
            {
                return m_idiffuse;
            }
        }

        /// <summary>
        /// Leaves every field null; derived classes must set whatever they use.
        /// </summary>
        protected SsfModelData()
        {
        }

        private ISsfData m_data;
        private SubMatrix m_x;
        private int[] m_idiffuse;
    }
}
