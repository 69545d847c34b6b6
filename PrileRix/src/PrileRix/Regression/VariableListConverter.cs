/*
 * Type converter that offers the active context's variable names as a drop-down list and accepts
 * only strings found in that list.
 */
using System;
using System.Collections.Generic;
using PrileRix;

namespace PrileRix.Regression
{
    public class VariableListConverter : System.ComponentModel.TypeConverter
    {

        /// <summary>
        /// Static, so all instances share one list. Each constructor call refreshes it when a
        /// context is active, and otherwise the previous list stays.
        /// </summary>
        private static IList<string> m_vars = null;

        public VariableListConverter()
        {
            
            CylaTec.TimeSeries.SimpleTS.Regression.TSContext ctx;

            ctx = CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext;
            if (ctx != null)
                m_vars = ctx.Variables.Names();
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            
            // With no list ever loaded, no standard values are offered.
            if (m_vars == null)
                return null;
            // The grid receives a copy, not the shared list itself.
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<string>(m_vars));
        }

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {            
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            
            if (value.GetType() == typeof(string))
            {
                string sval = (string)value;
                // An unknown name converts to null instead of throwing: "X" missing from the list
                // gives null.
                if (m_vars == null || !m_vars.Contains(sval))
                    return null;

                return sval;
            }

            return base.ConvertFrom(context, culture, value);

        }        
    }
}
