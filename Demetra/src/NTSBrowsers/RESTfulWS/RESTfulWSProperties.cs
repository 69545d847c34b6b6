/*
 * Holds the server address for a web-service data source, with display name and description
 * attributes for showing it in a property editor.
 */
using System;
using System.ComponentModel;

namespace NTSBrowsers.RESTfulWS
{
    public class RESTfulWSProperties
    {
        public RESTfulWSProperties()
        {
        }

        private Uri uri;

        [DisplayName("Uri"), Description("The address of the server")]
        public Uri Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }
    }
}
