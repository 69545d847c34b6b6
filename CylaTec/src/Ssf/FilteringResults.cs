using System;

namespace CylaTec.Ssf
{
	/// <summary>
	/// An <see cref="IFilteringResults"/> implementation.
	/// </summary>
	public class FilteringResults : ResidualsCumulator, IFilteringResults, IFastFilteringResults
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public FilteringResults()
		{
			m_var  = new VarianceFilter();
			m_fdata = new FilteredData();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="hasC">Indicates that the state variance derivative matrix is to be saved.</param>
		public FilteringResults(bool hasC)
		{
			m_var  = new VarianceFilter(hasC);
			m_fdata = new FilteredData();
		}

		/// <summary>
		/// Clear the results object.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			m_fdata.Clear();
			m_var.Clear();
		}

		/// <summary>
		/// Finalize work.
		/// </summary>
		public void Close()
		{
		}
		
		/// <summary>
		/// Get the variance filter used in the results.
		/// </summary>
		public VarianceFilter VarianceFilter
		{
			get
			{
				return m_var;
			}
		}

		/// <summary>
		/// Get the filtered data used in the results.
		/// </summary>
		public FilteredData FilteredData
		{
			get
			{
				return m_fdata;
			}
		}

		public void Prepare( ISsf ssf, ISsfData data )
		{
			// While the variance filter is open, earlier results are kept and only the storage
			// grows.
			if ( m_var.IsOpen )
				m_fdata.CheckSize( data.Count );
			else
			{
				base.Clear();
				m_fdata.Init(ssf.StateDim,data.Count);
			}
			// The variance filter is prepared last so IsOpen above reflects the state before this
			// run.
			m_var.Prepare(ssf,data);
		}

		public void Save( int t, State state )
		{
			m_var.Save( t, state );
			m_fdata.Save( t, state );
			if( ! state.IsMissing )
				base.Add( state.e, state.f );
		}

		public void Save(int t, FastState state)
		{
			m_var.Save( t, state );
			m_fdata.Save( t, state );
			if ( ! state.IsMissing )
				base.Add( state.e, state.f );
		}

		private VarianceFilter m_var;
		private FilteredData m_fdata;
	}
}
