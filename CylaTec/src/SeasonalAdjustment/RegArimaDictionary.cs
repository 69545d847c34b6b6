/*
 * Holds string tags for regression-ARIMA items: model orders, trading-day and Easter effects,
 * coefficient names with their T_ variants, and residual diagnostics.
 */
namespace CylaTec.SeasonalAdjustment
{
    /// <summary>
    /// This is the regAarima factory tags.
    /// </summary>
    /// <remarks>
    /// This is the regAarima factory tags.
    /// </remarks>
    public class RegArimaDictionary
    {
        /// <summary>
        /// Has the same value as SeasonalAdjustmentDictionary.I_N, so the two tags compare equal as
        /// strings.
        /// </summary>
        public const string N = "n";

        public const string LOG = "log";

        /// <summary>
        /// The value "mu" differs from the constant's name, so look items up through the constant
        /// rather than by typing its name.
        /// </summary>
        public const string MEAN = "mu";

        /// <summary>
        /// P, D and Q, and their seasonal counterparts BP, BD and BQ, are upper-case strings equal
        /// to the constant names.
        /// </summary>
        public const string P = "P";

        public const string D = "D";

        public const string Q = "Q";

        public const string BP = "BP";

        public const string BD = "BD";

        public const string BQ = "BQ";

        public const string SE = "SE (res)";

        public const string BIC = "BIC";

        public const string QVAL = "Q-val";

        public const string QS = "Qs";

        public const string Q2 = "Q2";

        /// <summary>
        /// TD0 to TD6 are numbered from zero but hold weekday names: TD0 is Monday and TD6 is
        /// Sunday.
        /// </summary>
        public const string TD0 = "Monday";

        public const string TD1 = "Tuesday";

        public const string TD2 = "Wednesday";

        public const string TD3 = "Thursday";

        public const string TD4 = "Friday";

        public const string TD5 = "Saturday";

        public const string TD6 = "Sunday";

        /// <summary>
        /// The G_ tags are shifted by one: G_TD0 holds "TD1" and G_TD5 holds "TD6". There are six
        /// tags and no seventh.
        /// </summary>
        public const string G_TD0 = "TD1";

        public const string G_TD1 = "TD2";

        public const string G_TD2 = "TD3";

        public const string G_TD3 = "TD4";

        public const string G_TD4 = "TD5";

        public const string G_TD5 = "TD6";

        public const string WD = "Week Days";

        public const string LP = "LP";

        public const string TD = "TD";

        public const string EASTER = "Easter";

        public const string EASTER_DUR = "Easter_Duration";

        /// <summary>
        /// The regular coefficients have four numbered tags each, while the seasonal ones have only
        /// BPhi[1] and BTheta[1].
        /// </summary>
        public const string PHI1 = "Phi[1]";

        public const string PHI2 = "Phi[2]";

        public const string PHI3 = "Phi[3]";

        public const string PHI4 = "Phi[4]";

        public const string BPHI1 = "BPhi[1]";

        public const string TH1 = "Theta[1]";

        public const string TH2 = "Theta[2]";

        public const string TH3 = "Theta[3]";

        public const string TH4 = "Theta[4]";

        public const string BTH1 = "BTheta[1]";

        /// <summary>
        /// The T_TD tags are shifted in the same way but run to seven: T_TD0 holds "T_TD1" and
        /// T_TD6 holds "T_TD7". They do not reuse the weekday names of TD0 to TD6.
        /// </summary>
        public const string T_TD0 = "T_TD1";

        public const string T_TD1 = "T_TD2";

        public const string T_TD2 = "T_TD3";

        public const string T_TD3 = "T_TD4";

        public const string T_TD4 = "T_TD5";

        public const string T_TD5 = "T_TD6";

        public const string T_TD6 = "T_TD7";

        /// <summary>
        /// From here on, each T_ tag is the plain tag with "T_" prefixed; for example, T_PHI1 is
        /// "T_" plus PHI1's "Phi[1]".
        /// </summary>
        public const string T_EASTER = "T_Easter";

        public const string T_LP = "T_LP";

        public const string T_PHI1 = "T_Phi[1]";

        public const string T_PHI2 = "T_Phi[2]";

        public const string T_PHI3 = "T_Phi[3]";

        public const string T_PHI4 = "T_Phi[4]";

        public const string T_BPHI1 = "T_BPhi[1]";

        public const string T_TH1 = "T_Theta[1]";

        public const string T_TH2 = "T_Theta[2]";

        public const string T_TH3 = "T_Theta[3]";

        public const string T_TH4 = "T_Theta[4]";

        public const string T_BTH1 = "T_BTheta[1]";

        public const string LB_VAL = "Ljung-Box";

        public const string SK_VAL = "Skewness";

        public const string KURT_VAL = "Kurtosis";

        public const string LB2_VAL = "Ljung-Box on Squares";

        public const string LBS_VAL = "Seasonal Ljung-Box";

        public const string TD_PEAK_VAL = "TD Peak";

        public const string S_PEAK_VAL = "S Peak";

        public const string TD_VPEAK = "TD visual peak";

        public const string S_VPEAK = "S visual peak";

        /// <summary>
        /// Each P-value tag is the matching test tag followed by ": P-Value", for the five tests
        /// from LB_VAL to LBS_VAL. The peak tags have no P-value partner.
        /// </summary>
        public const string LB_PVAL = "Ljung-Box: P-Value";

        public const string SK_PVAL = "Skewness: P-Value";

        public const string KURT_PVAL = "Kurtosis: P-Value";

        public const string LB2_PVAL = "Ljung-Box on Squares: P-Value";

        public const string LBS_PVAL = "Seasonal Ljung-Box: P-Value";
    }
}
