namespace CylaTec.Fmt
{
	/// <summary>
	/// Formatting options for exchanging a collection of time series.
	/// </summary>
	public class TSCollectionFmtContext
	{
		#region private members
		
		/// <summary>
		/// Defaults: series on columns, with dates, titles and period starts shown.
		/// </summary>
		private bool m_bVertical = true;
		private bool m_bShowDates = true;
		private bool m_bShowTitle = true;
		/// <summary>
		/// Whether a date is placed at the start rather than the end of its period.
		/// </summary>
		private bool m_bBeginPeriod = true;
		#endregion 
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CylaTec.Fmt.TSCollectionFmtContext"/> class.
		/// </summary>
		public TSCollectionFmtContext()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is in vertical mode (series on columns)
		/// as opposed to horizontal mode (series on rows).
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is vertical; otherwise, <c>false</c>.
		/// </value>
		public bool IsVertical
		{
			get { return m_bVertical; }
			set { m_bVertical = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show dates].
		/// </summary>
		/// <value><c>true</c> if [show dates]; otherwise, <c>false</c>.</value>
		public bool ShowDates
		{
			get { return m_bShowDates; }
			set { m_bShowDates = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether [show titles].
		/// </summary>
		/// <value><c>true</c> if [show titles]; otherwise, <c>false</c>.</value>
		public bool ShowTitles
		{
			get { return m_bShowTitle; }
			set { m_bShowTitle = value; }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether [begin period].
		/// </summary>
		/// <value>
		/// <c>true</c> if [begin period]; otherwise, <c>false</c>.
		/// </value>
		public bool BeginPeriod
		{
			get { return m_bBeginPeriod; }
			set { m_bBeginPeriod = value; }
		}
	}
}
