/*
 * Gives the property grid two type converters: one for nested property objects and one for arrays.
 * For each, the grid asks ConvertTo for the row's value text and GetProperties for its child rows.
 * The array converter builds one ElementDescriptor per index. Each descriptor reads and writes its
 * slot of the array in place, takes its read-only state from the array's own row, and switches to
 * the expandable converter for element types implementing ICustomTypeDescriptor, so property
 * objects held in arrays expand as well.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PrileRix
{
    /// <summary>
    /// Expandable converter for the nested property objects (*Properties classes): the grid shows
    /// the object's ToString as value text and its properties, in the order and with the overrides
    /// its descriptor gives, as children.
    /// </summary>
    public class CustomTSSExpandableObjectConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Declaring string as a target is what makes the grid call ConvertTo below for the
            // row's value text.
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value gives an empty text instead of falling through to the base conversion.
            if (destinationType == typeof(string))
                return value == null ? "" : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // A null value has no children, so the row shows nothing to expand.
            if (value == null)
                return PropertyDescriptorCollection.Empty;
            // For an ICustomTypeDescriptor this reaches its own GetProperties, which applies the
            // display overrides and sorts.
            return TypeDescriptor.GetProperties(value, attributes);
        }
    }

    /// <summary>
    /// Converter for arrays shown in the grid: the value text lists the elements, and the array
    /// expands into one row per element ("[0]", "[1]", ...).
    /// </summary>
    public class CustomTSSArrayObjectConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                Array array = value as Array;
                // A null value or an array of length 0 both give an empty text.
                if (array == null || array.Length == 0)
                    return "";
                StringBuilder builder = new StringBuilder();
                foreach (object o in array)
                {
                    // The separator goes in only once the text is non-empty, and a null element
                    // adds no text, so {"a", null, "b"} gives "a; ; b" while {null, "a"} gives
                    // "a".
                    if (builder.Length > 0)
                        builder.Append("; ");
                    if (o != null)
                        builder.Append(o.ToString());
                }
                return builder.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returns true for any value; an empty array then expands to no rows.
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Array array = value as Array;
            if (array == null)
                return PropertyDescriptorCollection.Empty;
            Type etype = array.GetType().GetElementType();
            // Elements are read-only when the array's own row is read-only; without a context or
            // its property descriptor they stay editable.
            bool ro = context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly;
            PropertyDescriptor[] props = new PropertyDescriptor[array.Length];
            for (int i = 0; i < array.Length; ++i)
                props[i] = new ElementDescriptor(array.GetType(), etype, i, ro);
            return new PropertyDescriptorCollection(props);
        }

        /// <summary>
        /// One element of the array; an element that is itself a property object expands.
        /// </summary>
        private class ElementDescriptor : PropertyDescriptor
        {
            /// <summary>
            /// Fixed at construction; the index selects the array slot that GetValue and SetValue
            /// use.
            /// </summary>
            private readonly Type m_atype, m_etype;
            private readonly int m_index;
            private readonly bool m_readonly;

            public ElementDescriptor(Type atype, Type etype, int index, bool ro)
                : base("[" + index + "]", null)
            {
                m_atype = atype;
                m_etype = etype;
                m_index = index;
                m_readonly = ro;
            }

            public override Type ComponentType
            {
                get { return m_atype; }
            }

            public override Type PropertyType
            {
                get { return m_etype; }
            }

            public override bool IsReadOnly
            {
                get { return m_readonly; }
            }

            public override TypeConverter Converter
            {
                get
                {
                    // The test uses the declared element type, not the runtime type of each
                    // element.
                    if (typeof(ICustomTypeDescriptor).IsAssignableFrom(m_etype))
                        return new CustomTSSExpandableObjectConverter();
                    return base.Converter;
                }
            }

            public override bool CanResetValue(object component)
            {
                // Elements have no default to reset to, which is why ResetValue does nothing.
                return false;
            }

            public override object GetValue(object component)
            {
                Array array = component as Array;
                // An index past the end of the array passed in gives null rather than an
                // exception.
                if (array == null || m_index >= array.Length)
                    return null;
                return array.GetValue(m_index);
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                Array array = component as Array;
                if (array != null && m_index < array.Length)
                {
                    // The write changes the array itself; listeners are told only when the write
                    // happens, not when the component is no array or the index is out of range.
                    array.SetValue(value, m_index);
                    OnValueChanged(component, EventArgs.Empty);
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                // No element is reported as differing from a default value.
                return false;
            }
        }
    }
}
