using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.X13
{
    /// <summary>
    /// The lists of outputs of the x13 results.
    /// </summary>
    public partial class X13Results
    {
        /// <summary>
        /// Keys of the scalar outputs (see Output): the calendar coefficients and the ARIMA
        /// parameters of the preprocessing.
        /// </summary>
        private static readonly string[] g_content = new string[]
        {
            "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday",
            "Week Days", "Easter",
            "Phi[1]", "Phi[2]", "Phi[3]", "Phi[4]", "BPhi[1]",
            "Theta[1]", "Theta[2]", "Theta[3]", "Theta[4]", "BTheta[1]"
        };

        #region ITSDataOutput Members
        /// <summary>
        /// Keys of the time series outputs (see TSOutput): the names of the component types.
        /// </summary>
        public IList<string> TSContent
        {
            get
            {
                List<string> names = new List<string>();
                foreach (string name in Enum.GetNames(typeof(SAComponentType)))
                {
                    if (name != SAComponentType.Undefined.ToString())
                        names.Add(name);
                }
                return names;
            }
        }

        /// <summary>
        /// Keys of the scalar outputs (see Output).
        /// </summary>
        public IList<string> Content
        {
            get { return (string[])g_content.Clone(); }
        }
        #endregion
    }
}
