using System;
using System.Windows.Forms;

namespace NTSBrowsers
{
    /// <summary>
    /// Editors for the properties of a data source: the properties are edited in the property grid
    /// of AddDataSourceForm; a cancelled dialog gives null.
    /// </summary>
    static class PropertiesEditorStrategies
    {
        public static IPropertiesEditorStrategy Parse(Type type)
        {
            return new PropertyGridStrategy();
        }

        private class PropertyGridStrategy : IPropertiesEditorStrategy
        {
            public X Edit<X>(X properties)
            {
                using (AddDataSourceForm form = new AddDataSourceForm())
                {
                    form.Properties = properties;
                    return form.ShowDialog() == DialogResult.OK ? (X)form.Properties : default(X);
                }
            }
        }
    }
}
