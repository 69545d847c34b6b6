namespace TSGrid
{
	/// <summary>
	/// Describes the chronologic order of the data in a TSGridView.
	/// </summary>
	public enum Chronology
	{
		/// <summary>
		/// Ascending is zero, so it is the chronology of an unset value.
		/// </summary>
		Ascending,
		Descending
	}
}
