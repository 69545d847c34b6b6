/*
 * Strategy contract whose generic Edit method returns a value of the same type as its input.
 */
namespace NTSBrowsers
{
    interface IPropertiesEditorStrategy
    {
        X Edit<X>(X properties);
    }
}
