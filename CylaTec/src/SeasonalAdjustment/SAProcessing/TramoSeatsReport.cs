/*
 * Report for Tramo-Seats processing; it adds nothing to RegArimaReport beyond a constructor that
 * passes the frequency through.
 */
using CylaTec.Eco.Regression;
using CylaTec.Maths;
using CylaTec.SArima;
using CylaTec.Stats;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class TramoSeatsReport : RegArimaReport
    {

        public TramoSeatsReport(int freq):base(freq)
        {
        }
    }
}
