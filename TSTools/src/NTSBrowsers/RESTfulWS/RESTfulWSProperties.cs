/*
 * Settings object with one editable Uri; the DisplayName and Description attributes set how a
 * PropertyGrid labels and explains it.
 */
using System;
using System.ComponentModel;

namespace NTSBrowsers.RESTfulWS

{
    public class RESTfulWSProperties
    {
        Uri uri;

        public RESTfulWSProperties()
        {
        }

        [DisplayName("Uri")]
        [Description("The address of the server")]
        public Uri Uri
        {
            get { return uri; }
            set { uri = value; }
        }
    }
}
