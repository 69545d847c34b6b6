namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Kind of an observation stored by the ODBC output (column ObsType of the Observations table).
	/// </summary>
	public enum ObsType
	{
		Original,
		Trend,
		SA,
		S,
		I,
		CAL
	}
}
