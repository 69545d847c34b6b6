namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Marks the regression variables of one kind, so that they can be selected in a model.
    /// </summary>
    public interface IUserRegVariable : ITSVariable
    {
    }
}
