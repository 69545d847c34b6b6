/*
 * Residual definition selector with Undefined as the zero default.
 */
namespace CylaTec.TimeSeries.SimpleTS.Regression
{  
    public enum ResidualsType
    { 
        Undefined = 0,
        OneStepAHead = 1,
        MLEstimate = 2,
        QR_Transformed = 3
    }
}
