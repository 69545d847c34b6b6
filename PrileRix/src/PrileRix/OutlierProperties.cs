using System;
using System.ComponentModel;
using System.Runtime;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace PrileRix
{
    /// <summary>
    /// Represents an outlier definition and its properties for a TreeGridEx.
    /// </summary>
    [DefaultProperty("Type")]
    public class OutlierProperties : ProxyTypeDescriptor<OutlierDefinition>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="def">The source definition.</param>
        public OutlierProperties(OutlierDefinition def)
            : base(def)
        {
            InitProperties();
        }

        /// <summary>
        /// Update the position of the properties in the hard coded way
        /// </summary>
        private void InitProperties()
        {
            CustomTSSPropertyInformation item;

            // Positions fix the grid order Type, Year, Period; Information finds a property by its
            // name (Kind), not by its display name, so renaming the properties breaks this lookup.
            item = Information("Kind");
            item.Position = 1;

            item = Information("Year");
            item.Position = 2;

            item = Information("Period");
            item.Position = 3;
        }

       

        /// <summary>
        /// Value of the <see cref="Type"/> element.
        /// </summary>
        public enum Type
        {
            AO,
            LS,
            TC
        };

        /// <summary>
        /// Outlier type
        /// </summary>
        [DisplayName("Type")]
        [System.ComponentModel.Description("AO=Additive Outlier, LS=Level Shift, TC=Transitory Change")]
        public Type Kind
        {
            get
            {
                // Any core type other than LS or TC shows as AO, so an
                // unknown kind is displayed as an additive outlier.
                switch (Core.Type)
                {
                    case OutlierType.LS:
                        return Type.LS;
                    case OutlierType.TC:
                        return Type.TC;
                    default:
                        return Type.AO;
                }
            }

            set
            {
                // Every enum value maps to one core type; a value outside AO, LS and TC leaves the
                // core type unchanged.
                switch (value)
                {
                    case Type.AO:
                        Core.Type = OutlierType.AO;
                        break;
                    case Type.LS:
                        Core.Type = OutlierType.LS;
                        break;
                    case Type.TC:
                        Core.Type = OutlierType.TC;
                        break;
                }
            }
        }

        /// <summary>
        /// Year of the outlier.
        /// </summary>
        [System.ComponentModel.Description("Year of the outlier")]
        public int Year
        {
            get { return Core.Position.Year; }
            // Year is replaced while the current zero-based position within the year is kept.
            set { Core.Position.Set(value, Core.Position.Position); }
        }

        /// <summary>
        /// Period (1 for the first period of the year).
        /// </summary>
        [System.ComponentModel.Description("Period of the outlier (1 for the first period of the year)")]
        public int Period
        {
            // The core position is zero-based and the grid shows it one-based: core 0 is shown as
            // period 1, core 11 as period 12.
            get { return Core.Position.Position + 1; }
            // Entered values are shifted back by one, so period 1 is stored as position 0; no
            // range check happens here.
            set { Core.Position.Set(Core.Position.Year, value - 1); }
        }

        public override string ToString()
        {
            return Core.ToString();
        }
    }
}
