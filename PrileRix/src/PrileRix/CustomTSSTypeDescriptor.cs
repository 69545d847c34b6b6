/*
 * Gives property grids and other TypeDescriptor clients a filtered, sorted and optionally
 * rewritten view of an object's properties. The standard ICustomTypeDescriptor queries are handed
 * back to TypeDescriptor with its default reflection behaviour. Property listings pass each
 * reflected descriptor through ModifyPropertyDescriptor, keep only browsable results and order
 * them with PropertyComparer. Subclasses register per-property overrides through Information,
 * which are applied on the next listing. ProxyTypeDescriptor adds a wrapped object of any type,
 * reachable through Instance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace PrileRix
{
    public class CustomTSSTypeDescriptor : ICustomTypeDescriptor
    {
        /// <summary>
        /// Numeric prefixes make ordinal string comparison put these categories in the listed
        /// order.
        /// </summary>
        public const string C_OPTION = "0. Basic";
        public const string C_GENERAL = "1. General";
        public const string C_ADVANCED = "2. Advanced";

        private IPropertyOwner m_owner;
        [Browsable(false)]
        public IPropertyOwner Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        [Browsable(false)]
        public virtual bool HasCategories
        {
            // The base always reports false; subclasses may override it.
            get { return false; }
        }

        #region ICustomTypeDescriptor Members

        public String GetClassName()
        {
            // Passing true makes TypeDescriptor skip this class's own ICustomTypeDescriptor
            // implementation, so the call does not loop back into these methods.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Gets reflected properties matching the attributes, wraps any that have registered
        /// information, drops those that end up non-browsable, then sorts.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection props =
                    TypeDescriptor.GetProperties(this, attributes, true);
            List<PropertyDescriptor> sorted = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor p in props)
            {
                PropertyDescriptor modified = ModifyPropertyDescriptor(p);
                // Browsability is checked after modification, so a registered override can hide or
                // reveal a property.
                if (modified.IsBrowsable) sorted.Add(modified);
            }
            sorted.Sort(new PropertyComparer());
            return new PropertyDescriptorCollection(sorted.ToArray());
        }

        /// <summary>
        /// Same pipeline as the filtered overload but without an attribute filter; the two must be
        /// changed together.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection props =
                    TypeDescriptor.GetProperties(this, true);
            List<PropertyDescriptor> sorted = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor p in props)
            {
                PropertyDescriptor modified = ModifyPropertyDescriptor(p);
                if (modified.IsBrowsable) sorted.Add(modified);
            }
            sorted.Sort(new PropertyComparer());
            return new PropertyDescriptorCollection(sorted.ToArray());
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Always this, so every descriptor, wrapped or not, reads and writes values on this
            // object.
            return this;
        }

        #endregion

        /// <summary>
        /// Per-property overrides keyed by property name; only names present here are wrapped when
        /// properties are listed.
        /// </summary>
        protected Dictionary<String, CustomTSSPropertyInformation> m_props
            = new Dictionary<String, CustomTSSPropertyInformation>();

        /// <summary>
        /// Get-or-create: the first call for a name adds an empty entry, and later calls return
        /// that same instance for further changes.
        /// </summary>
        protected CustomTSSPropertyInformation Information(String name)
        {
            CustomTSSPropertyInformation info;
            if (!m_props.TryGetValue(name, out info))
            {
                info = new CustomTSSPropertyInformation();
                m_props.Add(name, info);
            }
            return info;
        }

        protected virtual PropertyDescriptor ModifyPropertyDescriptor(
            PropertyDescriptor desc)
        {
            CustomTSSPropertyInformation info;
            // Properties with no registered entry are returned unchanged.
            if (m_props.TryGetValue(desc.Name, out info))
            {
                return new CustomTSSPropertyDescriptor(desc, info);
            }
            return desc;
        }
    }

    public class ProxyTypeDescriptor<T> : CustomTSSTypeDescriptor,
        ICustomTypeDescriptor
    {
        /// <summary>
        /// Set only in the constructor; Instance exposes it while keeping it out of the property
        /// grid.
        /// </summary>
        protected readonly T Core;

        protected ProxyTypeDescriptor(T t)
        {
            Core = t;
        }

        [Browsable(false)]
        public T Instance
        {
            get { return Core; }
        }
    }
}
