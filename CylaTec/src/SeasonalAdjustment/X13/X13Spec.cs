/*
 * Holds the settings of an X13 run as public fields: transformation, outlier kinds and critical
 * value, calendar regressors with their pretests, tolerance and optimisation method.
 * IsOutliersDetectionEnabled is true when any of AO, LS, TC or SO is set.
 */
using System;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.X13
{
	public class X13Spec: ICloneable
	{
		public TransformationFunction Function;
        public LengthOfPeriodType Adjust;
        public double AIC_Transform;
        //outliers
        public bool AO;
        public bool LS;
        public bool TC;
        public bool SO;
        public double CriticalValue;
        //regressors
        public DayOfWeekType TradingDays;
        public int Duration;
        public LengthOfPeriodType LeapYear;
        public ICalendarProvider Holiday;
        public bool StockTradingDays;
        public bool Easter;
        /// <summary>
        /// Default tolerance of 1e-9 unless a caller sets another.
        /// </summary>
        public double Tol = 0.000000001d;
        public bool TDPreTest;
        public bool EasterPreTest;
        public bool LPAuto;
        public double AICC_reg;
        public OutlierDefinition[] PrespecifiedOutliers;
        public OptimizationMethod Method;

        public bool IsOutliersDetectionEnabled
		{
			get
			{
				return this.AO || this.LS || this.TC || this.SO;
			}
		}
		
		/// <summary>
		/// MemberwiseClone copies fields shallowly, so the clone shares the PrespecifiedOutliers
		/// array and the Holiday provider with the original.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
