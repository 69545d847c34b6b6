/*
 * Discovers plug-in types at run time. FromDir loads the TSProviders assembly and every DLL in a
 * directory into the current application domain. The properties then scan all loaded assemblies
 * for concrete implementations of the formatter, provider and browser interfaces. Formatters and
 * Browsers create a fresh instance of each such type on every read, while Providers only lists
 * type names grouped by assembly. Loading must happen first, because the properties see only
 * assemblies that are already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using log4net;
using System.Reflection;

namespace TSTools
{
    using TSProviders;
    using CylaTec.Fmt;
    using CylaTec.TimeSeries.SimpleTS.Series;
    using PrileRix;

    class TSToolsConfig
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(TSToolsConfig));

        public bool AutoLog = false;

        public static TSToolsConfig FromDir(String dirPath)
        {
            //Direct call to the assembly needed
            AppDomain.CurrentDomain.Load("TSProviders");

            if (Directory.Exists(dirPath))
            {

                // A missing directory is not an error: only TSProviders is loaded, and a config is
                // still returned. A DLL that fails to load is logged and skipped.
                foreach (string dll in Directory.GetFiles(dirPath, "*.dll"))
                {
                    try
                    {
                        System.Reflection.Assembly.LoadFrom(dll);
                    }
                    catch (Exception)
                    {
                        LOGGER.ErrorFormat("Can't load the dll '{0}' from the directory '{1}'",dll,dirPath);
                    }
                }
            }
            return new TSToolsConfig();
        }

        private TSToolsConfig()
        {
        }

        IEnumerable<Type> Types { get { return TypeHelper.All(); } }

        public IList<ITSCollectionFormatter> Formatters
        {
            get
            {
                return TypeHelper
                    .Instanciate<ITSCollectionFormatter>(
                        TypeHelper.ConcreteOf<ITSCollectionFormatter>(Types)
                    ).ToList();
            }
        }

        public ILookup<string, string> Providers
        {
            get
            {
                // Keys are assembly simple names and values are type full names; providers are not
                // instantiated here.
                return
                    TypeHelper
                    .ConcreteOf<ITSProvider>(Types)
                    .ToLookup(o => o.Assembly.GetName().Name, o => o.FullName);
            }
        }

        public IList<ITSBrowser> Browsers
        {
            get
            {
                return TypeHelper
                    .Instanciate<ITSBrowser>(
                        TypeHelper.ConcreteOf<ITSBrowser>(Types)
                    ).ToList();
            }
        }
    }

    static class TypeHelper
    {
        public static IEnumerable<Type> All()
        {
            // Types of a loaded assembly that cannot be resolved are skipped.
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => LoadableTypes(s));
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The exception's Types array holds null for each type that failed to load, so
                // only the resolvable types are returned.
                return e.Types.Where(t => t != null);
            }
        }

        public static IEnumerable<Type> BelongTo(this IEnumerable<Type> types, params string[] namespaces)
        {
            var namespaceSet = new HashSet<string>(namespaces);

            return types
                .Where(p => namespaceSet.Contains(p.Namespace));
        }

        public static IEnumerable<Type> ConcreteOf<T>(this IEnumerable<Type> types)
        {
            // The interface T itself passes IsAssignableFrom but is excluded because it is
            // abstract, and abstract classes are excluded the same way.
            return types.Where(o => typeof(T).IsAssignableFrom(o) && !o.IsAbstract);
        }

        public static IEnumerable<T> Instanciate<T>(this IEnumerable<Type> types)
        {
            // Creation is deferred until enumeration and uses the parameterless constructor. A
            // plug-in type without one makes the ToList in Formatters or Browsers throw.
            return types.Select(o => (T)Activator.CreateInstance(o));
        }
    }
}
