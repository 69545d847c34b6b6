/*
 * Converts between a web service Uri used as an identifier and a RESTfulWSProperties object that
 * holds that Uri, through one shared instance. ToId and ToProperties are inverses over the Uri
 * field, TryParse builds the Uri from text, and both the string form and the label are the Uri's
 * own text.
 */
using System;
using TSProviders;

namespace NTSBrowsers.RESTfulWS {
    public class RESTfulWSDataSourceIdFactory : IDataSourceFactory<Uri, RESTfulWSProperties> {
        public static readonly RESTfulWSDataSourceIdFactory Instance = new RESTfulWSDataSourceIdFactory();
        private RESTfulWSDataSourceIdFactory() { }
        #region IDataSourceFactory<Uri,RESTfulWSProperties> Members
        public RESTfulWSProperties CreateProperties() {
            return new RESTfulWSProperties();
        }
        public Uri ToId(RESTfulWSProperties properties) {
            return properties.Uri;
        }
        public RESTfulWSProperties ToProperties(Uri id) {
            return new RESTfulWSProperties { Uri = id };
        }
        /// <summary>
        /// Any exception from the Uri constructor, for example on null or malformed text, is
        /// swallowed, so the method returns false with id set to null instead of throwing.
        /// </summary>
        public bool TryParse(string input, out Uri id) {
            try {
                id = new Uri(input);
                return true;
            }
            catch {
                id = null;
                return false;
            }
        }
        public string ToString(Uri id) {
            return id.ToString();
        }
        public string ToLabel(Uri id) {
            return id.ToString();
        }
        #endregion
    }
}
