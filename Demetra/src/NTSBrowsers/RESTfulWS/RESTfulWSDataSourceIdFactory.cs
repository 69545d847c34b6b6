/*
 * Converts between a web-service data source's settings object and its Uri identifier, and parses
 * and formats that identifier as text. The Uri is the only setting, so the id and the properties
 * carry the same value.
 */
using System;
using TSProviders;

namespace NTSBrowsers.RESTfulWS
{
    public class RESTfulWSDataSourceIdFactory : IDataSourceFactory<Uri, RESTfulWSProperties>
    {
        /// <summary>
        /// Kept private so that Instance is the one shared factory.
        /// </summary>
        private RESTfulWSDataSourceIdFactory()
        {
            /*
            INTENTIONNALY LEFT BLANK
            */
        }

        public RESTfulWSProperties CreateProperties()
        {
            return new RESTfulWSProperties();
        }

        #region IDataSourceFactory<Uri,RESTfulWSProperties> Membres

        public Uri ToId(RESTfulWSProperties properties)
        {
            return properties.Uri;
        }

        public RESTfulWSProperties ToProperties(Uri id)
        {
            return new RESTfulWSProperties
            {
                Uri = id
            };
        }

        public static readonly RESTfulWSDataSourceIdFactory Instance = new RESTfulWSDataSourceIdFactory();

        #endregion

        #region IDataSourceFactory<Uri,RESTfulWSProperties> Membres


        /// <summary>
        /// Relies on the Uri constructor to validate the text; any exception it throws yields false
        /// and a null id.
        /// </summary>
        public bool TryParse(string input, out Uri id)
        {
            try
            {
                id = new Uri(input);
                return true;
            }
            catch
            {
                id = null;
                return false;
            }
        }

        public string ToString(Uri id)
        {
            return id.ToString();
        }

        public string ToLabel(Uri id)
        {
            return id.ToString();
        }

        #endregion
    }
}
