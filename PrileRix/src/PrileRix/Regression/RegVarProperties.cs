using System;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix.Regression
{
    /// <summary>
    /// Property-grid view of one user-defined regression variable: the variable's name (one of the
    /// active context's variables), its lags and the component it goes to. Edits go straight to
    /// the wrapped descriptor.
    /// </summary>
    [DefaultProperty("Name")]
    public class RegVarProperties : ProxyTypeDescriptor<TSVariableDescriptor>
    {
        public RegVarProperties()
            : this(new TSVariableDescriptor())
        {
        }

        public RegVarProperties(TSVariableDescriptor var)
            : base(var)
        {
            InitProperties();
        }

        private void InitProperties()
        {
            int pos = 1;
            CustomTSSPropertyInformation info = Information("Name");
            info.Position = pos++;
            info = Information("FirstLag");
            info.Position = pos++;
            info = Information("LastLag");
            info.Position = pos++;
            info = Information("Effect");
            info.Position = pos++;
        }

        public override string ToString()
        {
            return Core.ToString();
        }

        [DisplayName("Variable")]
        [Description("Name of the user-defined variable")]
        [TypeConverter(typeof(VariableListConverter))]
        public string Name
        {
            get { return Core.Name; }
            set { Core.Name = value; }
        }

        /// <summary>
        /// A first lag beyond the last lag moves the last lag with it.
        /// </summary>
        [DisplayName("First lag")]
        [Description("First lag of the variable (0 for no lag)")]
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        public int FirstLag
        {
            get { return Core.FirstLag; }
            set { Core.SetLags(value, Math.Max(value, Core.LastLag)); }
        }

        /// <summary>
        /// A last lag before the first lag moves the first lag with it.
        /// </summary>
        [DisplayName("Last lag")]
        [Description("Last lag of the variable (0 for no lag)")]
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        public int LastLag
        {
            get { return Core.LastLag; }
            set { Core.SetLags(Math.Min(value, Core.FirstLag), value); }
        }

        [DisplayName("Effect")]
        [Description("Component that receives the effect of the variable")]
        [DefaultValue(ComponentType.Undefined)]
        public ComponentType Effect
        {
            get { return Core.Effect; }
            set { Core.Effect = value; }
        }
    }
}
