/*
 * COM contract for testing a series' last observation under a replaceable specification.
 */
namespace TSSCom.TramoSeats
{
  using System.Runtime.InteropServices;
 
  [ComVisible(true)]
  public interface ICheckLast
  {
    ISpecification Specification
    {
      get;
      set;
    }

    /// <param name="s">series to test</param>
    double Test(ITSData s);
  }
}
