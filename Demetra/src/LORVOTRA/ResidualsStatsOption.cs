namespace LORVOTRA
{
	/// <summary>
	/// Options used by the statistics trees
	/// </summary>
	public enum ResidualsStatsOption
	{
		/// <summary>
		/// All is zero, so it is the value of an unset option.
		/// </summary>
		All,
		Summary,
		/// <summary>
		/// Show details only
		/// </summary>
		Detail
	}
}
