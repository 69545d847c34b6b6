namespace TSSXml.SA
{
    /// <summary>
    /// Marks the XML forms of a transformation choice (auto, log or level) of any method.
    /// </summary>
    public interface IXmlTransformSpec
    {
    }

    /// <summary>
    /// Marks the automatic choice between log and level.
    /// </summary>
    public interface IXmlAuto
    {
    }

    /// <summary>
    /// Marks the log transformation.
    /// </summary>
    public interface IXmlLog
    {
    }

    /// <summary>
    /// Marks the untransformed (level) series.
    /// </summary>
    public interface IXmlLevel
    {
    }
}
