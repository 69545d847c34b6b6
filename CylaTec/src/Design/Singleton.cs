/*
 * Defines a class attribute that names a static property holding a shared instance, and a static
 * factory that uses it. Create loads an assembly by module name and finds the type. If the type
 * carries this attribute, Create reads the named public static property. If that yields nothing of
 * type T, it builds a new instance with the parameterless constructor. A missing module or type
 * gives null rather than an exception.
 */
using System;
using System.Reflection;

namespace CylaTec.Design
{
    /// <summary>
    /// Factory attribute. Defines the class to be a singleton and 
    /// where to look for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
    public class Singleton : Attribute
    {
        /// <summary>
        /// Name of the property that Create reads; the default constructor sets it to "Instance".
        /// </summary>
        private string m_instance;

        public static T Create<T>(string module, string fclass) where T : class
        {
            if (module == null || fclass == null)
            {
                return null;
            }

            Assembly asmb = null;
            try
            {
                // The module name is given without an extension: module "Tools" loads Tools.dll,
                // and any load exception becomes a null result.
                asmb = Assembly.LoadFrom(module + ".dll");
            }
            catch
            {
                return null;
            }

            // fclass must be the namespace-qualified type name that Assembly.GetType expects.
            Type type = asmb.GetType(fclass);
            if (type == null)
            {
                return null;
            }

            T me = null;

            // Only attributes declared on the type itself are read, and AllowMultiple=false
            // permits at most one Singleton.
            object[] attributes = type.GetCustomAttributes(false);
            if (attributes != null)
            {
                for (int p = 0; p < attributes.Length; p++)
                {
                    Singleton sattr = attributes[p] as Singleton;
                    if (sattr != null)
                    {
                        PropertyInfo pinfo = type.GetProperty(
                            sattr.Instance);
                        if (pinfo != null)
                        {
                            // GetValue with a null target works only for a static property. An
                            // instance property makes it throw, and that exception is not caught
                            // here.
                            object prop = pinfo.GetValue(null, null);
                            me = prop as T;
                        }
                    }
                }

            }
            if (me == null)
            {
                // This is the fallback when there is no attribute, no such public property, or a
                // value not of type T. Activator then needs a public parameterless constructor.
                me = Activator.CreateInstance(type) as T;
            }

            if (me == null)
            {
                return null;
            }

            return me;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Singleton()
        {
            m_instance = "Instance";
        }

        /// <summary>
        /// Creates the object with an instance.
        /// </summary>
        /// <param name="instance">
        /// Name of instance.
        /// </param>
        public Singleton(string instance)
        {
            m_instance = instance;
        }

        /// <summary>
        /// Sets and gets the isntance.
        /// </summary>
        public string Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }
    }
}
