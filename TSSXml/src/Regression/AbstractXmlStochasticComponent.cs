/*
 * Empty base class that lets a serialized regression model hold a stochastic component of any
 * concrete element type.
 */
namespace TSSXml.Regression
{
    public class AbstractXmlStochasticComponent
    {
    }
}
