/*
 * Builds the application's lists of time-series providers, browsers, collection formatters,
 * seasonal-adjustment output factories and diagnostics factories by merging a fixed built-in list
 * with instances found in add-in assemblies. FromDir loads each .dll in a directory. Each
 * aggregate property then scans all types in those assemblies, keeps the concrete ones assignable
 * to the wanted interface, and turns each one into an object through Instantiate. Items are merged
 * with the defaults by Union, so duplicates under the items' default equality appear once. Nothing
 * is cached: every read rescans the types and creates new add-in instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.Common;
using log4net;

using TSProviders.RESTfulWS;
using TSProviders.Sdmx;
using System.IO;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Xml;
using CylaTec.LORSAVAN;
using NTSBrowsers.TSW;
using NTSBrowsers.Excel;
using PrileRix;
using NTSBrowsers.Sdmx;
using NTSBrowsers.Odbc;
using NTSBrowsers.LORSAVAN;
using CylaTec.Fmt;
using NTSBrowsers.Txt;
using NTSBrowsers.RESTfulWS;
using TSProviders.Excel;
using TSProviders.Odbc;
using CylaTec.Txt;
using CylaTec.TSW;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TSOutputs;

namespace Demetra
{
    internal class DemetraConfig
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(DemetraConfig));

        public bool AutoLog;
        /// <summary>
        /// Filled only by FromDir, in the order Directory.GetFiles returns the files.
        /// </summary>
        private List<Assembly> addIns = new List<Assembly>();

        public static DemetraConfig FromDir(string dirPath)
        {
            DemetraConfig conf = new DemetraConfig();
            // A missing directory gives a config with no add-ins, so every aggregate property then
            // returns only its defaults.
            if (Directory.Exists(dirPath))
            {
                foreach (var file in Directory.GetFiles(dirPath, "*.dll"))
                {
                    // A dll that fails to load is logged and skipped, and the remaining files are
                    // still tried.
                    try
                    {
                        conf.addIns.Add(Assembly.LoadFrom(file));
                    }
                    catch (System.Exception)
                    {
                        LOGGER.ErrorFormat("Can't load the dll '{0}' from the directory '{1}'", file, dirPath);
                    }
                }
            }
            return conf;
        }


        /// <summary>
        /// Private, so a config can only be created through FromDir.
        /// </summary>
        private DemetraConfig()
        {
        }


 
        /// <summary>
        /// Recomputed on every read, and each call walks every loaded assembly again.
        /// </summary>
        private IEnumerable<Type> AddInsTypes
        {
            get { return TypeHelper.All(addIns); }
        }

        /// <summary>
        /// Returns null when the type is neither a usable singleton nor creatable as a T;
        /// Instanciate leaves that null out of its sequence.
        /// </summary>
        public static T Instantiate<T>(Type type) where T: class
        {
            T res = null;

            //search in singleton
            object[] attrs = type.GetCustomAttributes(false);
            if (attrs != null)
            {
                // If more than one Singleton attribute is present, each one with a matching
                // property overwrites res. The last match wins, even when its value is not a T.
                for (int i = 0; i < attrs.Length; ++i)
                {
                    CylaTec.Design.Singleton singleton = attrs[i] as CylaTec.Design.Singleton;
                    if (singleton != null)
                    {
                        // The attribute's Instance string is used as a property name, and GetValue
                        // with a null target reads it as a static property.
                        PropertyInfo pi = type.GetProperty(singleton.Instance);
                        if (pi != null)
                        {
                            object inst = pi.GetValue(null, null);
                            res = inst as T;
                        }

                    }
                }
            }
            
            // instanciate
            if (res == null)
            {
                // Used only when no singleton produced a T. A type without a public parameterless
                // constructor yields null here. An object that is not a T also becomes null
                // through the as cast.
                try
                {
                    res = Activator.CreateInstance(type) as T;
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            if (res == null)
                return null;
            return res;
        }

        /// <summary>
        /// Returns a new list on each read, but its entries are the providers' shared Instance
        /// objects.
        /// </summary>
        public IList<ITSProvider> DefaultProviders
        {
            get 
            {
                return new List<ITSProvider>() {
                    ExcelProvider.Instance,
                    OdbcProvider.Instance,
                    SdmxProvider.Instance,
                    TSWProvider.Instance,
                    LORSAVANProvider.Instance,
                    XmlProvider.Instance,
                    TxtProvider.Instance,
                    RESTfulWSProvider.Instance
                };
            }
        }

        /// <summary>
        /// Unlike the providers, each read creates new browser objects.
        /// </summary>
        public IList<ITSBrowser> DefaultBrowsers
        {
            get 
            {
                return new List<ITSBrowser>() 
                {
                    new ExcelBrowser(),
                    new OdbcBrowser(),
                    new SdmxBrowser(),
                    new TSWBrowser(),
                    new LORSAVANBrowser(),
                    new XmlBrowser(),
                    new TxtBrowser(),
                    new RESTfulWSBrowser()
                };
            }
        }

        public IList<ITSCollectionFormatter> DefaultFormatters
        {
            get
            {
                return new List<ITSCollectionFormatter>() 
                {
                    new TSCollectionExcelFormatter(),
                    new TSCollectionTxtFormatter(),
                    new TSCollectionXmlFormatter()
                };
            }
        }

        public IList<ISAOutputFactory> DefaultSAOutput
        {
            get
            {
                // The shared Default objects are returned, so a matching singleton found again in
                // an add-in can be removed by Union.
                return new List<ISAOutputFactory>() 
                {
                  TxtOutputFactory.Default,
                  SpreadsheetOutputFactory.Default,
                  ODBCOutputFactory.Default,
                  CsvOutputFactory.Default,
                  CsvMatrixOutputFactory.Default
                };
            }
        }

        public IList<ISADiagnosticsFactory> DefaultSADiagnostics
        {
            get
            {
                // Empty, so SADiagnostics contains only add-in factories.
                return new List<ISADiagnosticsFactory>();
            }
        }

        // Underlying implementation of anything abstract
        public IEnumerable<ITSCollectionFormatter> Formatters 
        {
            get 
            {
                // ToList forces every add-in type to be instantiated when the property is read.
                // Union keeps the defaults first and drops later items equal to earlier ones.
                return DefaultFormatters
                    .Union(AddInsTypes
                                .ConcreteOf<ITSCollectionFormatter>()
                                .Instanciate<ITSCollectionFormatter>()
                                .ToList());
            }
        }

        public IEnumerable<ITSProvider> Providers
        {
            get
            {
                // Follows the same merge as Formatters: defaults first, then add-in instances not
                // already present.
                return DefaultProviders.Union(AddInsTypes
                                               .ConcreteOf<ITSProvider>()
                                               .Instanciate<ITSProvider>()
                                               .ToList());
            }
        }

        public IEnumerable<ITSBrowser> Browsers
        {
            get
            {
                return DefaultBrowsers.Union(AddInsTypes
                                               .ConcreteOf<ITSBrowser>()
                                               .Instanciate<ITSBrowser>()
                                               .ToList());
            }
        }

        public IEnumerable<ISAOutputFactory> SAOutput
        {
            get
            {
                return DefaultSAOutput.Union(AddInsTypes
                                               .ConcreteOf<ISAOutputFactory>()
                                               .Instanciate<ISAOutputFactory>()
                                               .ToList());
            }
        }

        public IEnumerable<ISADiagnosticsFactory> SADiagnostics
        {
            get
            {
                // Because the default list is empty, this yields only the add-in factories that
                // could be instantiated, or nothing when there are no add-ins.
                return DefaultSADiagnostics.Union(AddInsTypes
                                               .ConcreteOf<ISADiagnosticsFactory>()
                                               .Instanciate<ISADiagnosticsFactory>()
                                               .ToList());
            }
        }
    }

    static class TypeHelper
    {
        public static IEnumerable<Type> All(IList<Assembly> assemblies)
        {
            List<Type> typeList = new List<Type>();
            foreach (var assembly in assemblies)
            {
                // If GetTypes throws for an assembly, all of its types are silently dropped, not
                // just the ones that failed to load.
                try
                {
                    typeList.AddRange(assembly.GetTypes());
                }
                catch 
                {
                }
            }
            return typeList;
        }

        public static IEnumerable<Type> ConcreteOf<T>(this IEnumerable<Type> types) where T : class
        {
            // IsAbstract is also true for interfaces and static classes. For example, an interface
            // that extends ITSProvider is excluded even though it is assignable.
            return types.Where(o => typeof(T).IsAssignableFrom(o) && !o.IsAbstract);
        }

        public static IEnumerable<T> Instanciate<T>(this IEnumerable<Type> types) where T: class
        {
            // Deferred, so Instantiate runs again on each enumeration. Types that give no instance
            // are filtered out instead of yielding nulls.
            return types.Select(o => DemetraConfig.Instantiate<T>(o)).Where(o => o != null);
        }
    }
}
