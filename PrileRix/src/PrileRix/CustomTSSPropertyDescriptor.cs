using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace PrileRix
{
    /// <summary>
    /// Display overrides for one property of a <see cref="CustomTSSTypeDescriptor"/>: its position in
    /// the grid, whether it is read-only or shown at all, and whether its value text is shown.
    /// Unset flags leave the property's own attributes in force.
    /// </summary>
    public class CustomTSSPropertyInformation
    {
        private int m_position = int.MaxValue;
        private bool? m_readonly;
        private bool? m_browsable;
        private bool m_showinfo = true;

        public CustomTSSPropertyInformation()
        {
        }

        /// <summary>
        /// Rank of the property in the grid (lower first); properties without a position come last.
        /// </summary>
        public int Position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        public bool IsReadOnly
        {
            get { return m_readonly.HasValue && m_readonly.Value; }
            set { m_readonly = value; }
        }

        public bool IsBrowsable
        {
            get { return !m_browsable.HasValue || m_browsable.Value; }
            set { m_browsable = value; }
        }

        /// <summary>
        /// When false, the grid shows no value text for the property.
        /// </summary>
        public bool ShowInfo
        {
            get { return m_showinfo; }
            set { m_showinfo = value; }
        }

        /// <summary>
        /// Shows the property again: the visibility overrides are cleared; position and read-only
        /// state are kept.
        /// </summary>
        public void Reset()
        {
            m_browsable = null;
            m_showinfo = true;
        }

        internal bool? ReadOnlyOverride
        {
            get { return m_readonly; }
        }

        internal bool? BrowsableOverride
        {
            get { return m_browsable; }
        }
    }

    /// <summary>
    /// Wraps a property descriptor and applies the overrides of a <see cref="CustomTSSPropertyInformation"/>.
    /// The information object is read on each call, so later changes to it take effect at the next
    /// refresh of the grid.
    /// </summary>
    public class CustomTSSPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor m_desc;
        private readonly CustomTSSPropertyInformation m_info;

        public CustomTSSPropertyDescriptor(PropertyDescriptor desc, CustomTSSPropertyInformation info)
            : base(desc)
        {
            m_desc = desc;
            m_info = info;
        }

        public CustomTSSPropertyInformation Information
        {
            get { return m_info; }
        }

        public int Position
        {
            get { return m_info.Position; }
        }

        public override bool IsReadOnly
        {
            get
            {
                bool? ro = m_info.ReadOnlyOverride;
                return ro.HasValue ? ro.Value : m_desc.IsReadOnly;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                bool? b = m_info.BrowsableOverride;
                return b.HasValue ? b.Value : m_desc.IsBrowsable;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                if (!m_info.ShowInfo)
                    return new HiddenValueConverter(m_desc.Converter);
                return m_desc.Converter;
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return m_desc.GetEditor(editorBaseType);
        }

        public override Type ComponentType
        {
            get { return m_desc.ComponentType; }
        }

        public override Type PropertyType
        {
            get { return m_desc.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return !IsReadOnly && m_desc.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return m_desc.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            m_desc.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            m_desc.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_desc.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Converter that shows an empty text in place of the value; everything else goes to the
        /// property's own converter.
        /// </summary>
        private class HiddenValueConverter : TypeConverter
        {
            private readonly TypeConverter m_conv;

            public HiddenValueConverter(TypeConverter conv)
            {
                m_conv = conv;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return m_conv.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                return m_conv.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return "";
                return m_conv.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Orders property descriptors by their position (see <see cref="CustomTSSPropertyInformation"/>);
    /// properties without a position come after, by display name.
    /// </summary>
    public class PropertyComparer : IComparer<PropertyDescriptor>
    {
        public int Compare(PropertyDescriptor x, PropertyDescriptor y)
        {
            int px = PositionOf(x), py = PositionOf(y);
            if (px != py)
                return px.CompareTo(py);
            return String.Compare(x.DisplayName, y.DisplayName, StringComparison.Ordinal);
        }

        private static int PositionOf(PropertyDescriptor desc)
        {
            CustomTSSPropertyDescriptor cdesc = desc as CustomTSSPropertyDescriptor;
            return cdesc == null ? int.MaxValue : cdesc.Position;
        }
    }
}
