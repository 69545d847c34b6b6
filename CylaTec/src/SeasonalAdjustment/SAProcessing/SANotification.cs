namespace CylaTec.SeasonalAdjustment.SAProcessing
{
	/// <summary>
	/// SA notification structures used to tell external objects that the results have changed
	/// </summary>
	class SANotification
	{
		/// <summary>
		/// Fields are set directly by code in the same assembly; there are no constructor or
		/// checks.
		/// </summary>
		internal SAItem item;
		internal ISeasonalAdjustment rslt;
		internal int idx;
	}
}
