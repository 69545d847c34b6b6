/*
 * COM contract for an ordered collection of regression items, indexable by position and filterable
 * by regression variable type, with count and clear.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
    [ComVisible(true)]
	public interface IDeterministicComponent
	{
		int ItemsCount{ get;}
		void Add(IRegressionItem item);
		void Clear();
		IRegressionItem this[int idx]{ get; }
		int VariablesCount(RegressionVariableType type);
		IRegressionItem[] Variables(RegressionVariableType type);
	}
}
