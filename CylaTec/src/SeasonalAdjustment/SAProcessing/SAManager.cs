namespace CylaTec.SeasonalAdjustment.SAProcessing
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Implements access to methods and diagnostics. To use new methods, or add new tests this is the
	/// class to revise or derive from to include new objects
	/// </summary>
	[Design.Singleton]
	public class SAManager : IDisposable
	{
		#region Results

		/// <summary>
		/// Cache of adjustment results keyed by SAItem.Key. A key may map to null when Process
		/// returned null, so presence of a key does not mean the result is usable; see IsValid.
		/// </summary>
		private readonly Dictionary<int, ISeasonalAdjustment> m_rslts = new Dictionary<int, ISeasonalAdjustment>();
		/// <summary>
		/// Never changed in the shown code, so results are always cached.
		/// </summary>
		private bool m_useCache = true;

		/// <summary>
		/// Clears cache informationa.
		/// </summary>
		public void ClearResults()
		{
			lock (m_rslts)
				m_rslts.Clear();
		}

		/// <summary>
		/// Removes cache for the item at a given index
		/// </summary>
		public void Remove (int idx)
		{
			lock (m_rslts)
				m_rslts.Remove(idx);
		}

		/// <summary>
		/// Removes cache information at the specified indexes.
		/// </summary>
		public void Remove(IEnumerable<int> idx)
		{
			lock (m_rslts)
				foreach (int i in idx)
					m_rslts.Remove(i);
		}

		/// <summary>
		/// Removes cache of the items provided
		/// </summary>
		public void Remove(SAItem item)
		{
			lock (m_rslts)
				m_rslts.Remove(item.Key);
		}

		/// <summary>
		/// Removes cache information on the specified SA items.
		/// </summary>
		public void Remove(IEnumerable<SAItem> items)
		{
			lock (m_rslts)
				foreach (SAItem item in items)
					m_rslts.Remove(item.Key);
		}

		/// <summary>
		/// Gets the results of the specified item.
		/// </summary>
		public ISeasonalAdjustment Result(SAItem item)
		{
			lock (item)
			{
				ISeasonalAdjustment rslts;
				// One thread at a time computes an item (the engines don't take the same item twice at
				// once); the others wait and find it in the cache.
				lock (m_rslts)
					if (m_rslts.TryGetValue(item.Key, out rslts))
						return rslts;

				// Runs outside the lock so a long adjustment does not block other cache readers.
				rslts = Process(item.TSData, item.Series.Moniker.Name, item.EstimationSpecification);
				// A null result is not cached, so a failing item is processed again on every call.
				if (rslts == null)
					return null;

				if (m_useCache) lock (m_rslts)
					m_rslts[item.Key] = rslts;

				return rslts;
			}
		}

		/// <summary>
		/// Processes the specified item.
		/// </summary>
		public ISeasonalAdjustment Process(SAItem item)
		{
			lock (item)
			{
				ISeasonalAdjustment rslts;
				lock (m_rslts)
					if (m_rslts.TryGetValue(item.Key, out rslts))
						return rslts;

				// Unlike Result, a null result is cached here; later calls return null from the cache
				// without retrying, and IsComputed reports true.
				rslts = Process(item.TSData, item.Series.Moniker.Name, item.EstimationSpecification);
				if (m_useCache) lock (m_rslts)
					m_rslts[item.Key] = rslts;

				return rslts;
			}
		}

		/// <summary>
		/// Determines whether the specified item has been computed already.
		/// </summary>
		public bool IsComputed(SAItem item)
		{
			// True even when the cached result is null; use IsValid to tell a failed computation
			// apart.
			lock (m_rslts)
				return m_rslts.ContainsKey(item.Key);
		}

		/// <summary>
		/// Determines whether the specified item is computed and valid.
		/// </summary>
		public bool IsValid(SAItem item)
		{
			ISeasonalAdjustment rslts;
			lock (m_rslts)
				if (m_rslts.TryGetValue(item.Key, out rslts))
					return rslts != null;
			return false;
		}

		#endregion Results

		/// <summary>
		/// Gets an instance of this object.
		/// </summary>
		public static SAManager Instance
		{
			get { return g_instance; }
		}

		#region Outputs

		/// <summary>
		/// Processes the specified series for the specified specification
		/// </summary>
		public ISeasonalAdjustment Process(TimeSeries.SimpleTS.Data.TSData series, string sname, ISASpecification method)
		{
			// Processors are asked in registration order and the first non-null result wins, so
			// the order set in SetDefault decides which method handles a specification.
			foreach (ISAProcessor i in m_processors)
			{
				ISeasonalAdjustment rslts = i.Process(series, sname, method);
				if (rslts != null)
					return rslts;
			}
			return null;
		}

		/// <summary>
		/// Updates the SA processing item and corresponding results as necessary
		/// </summary>
		public bool Update(SAItem info, ISeasonalAdjustment rslts)
		{
			// Stops at the first processor that accepts the update; later processors are not
			// asked.
			foreach (ISAProcessor i in m_processors)
				if (i.Update(info, rslts))
					return true;
			return false;
		}

		/// <summary>
		/// <para>
		/// Creates a specification object based on the status of the specified series. The method selection will
		/// be based on the frozen span (or empty) and the policy selected.
		/// </para>
		/// <para>
		/// If no adjustments have been ran, and policy is Forecast then the resulting specification will have
		/// forecasts based on provided method and associated diagnostic
		/// </para>
		/// <para>
		/// If results are already avaliable then the result will be based on results
		/// </para>
		/// </summary>
		public ISASpecification CreateSpecification(SAItem info, EstimationPolicyType policy, TimeSeries.SimpleTS.Data.TSDomain frozenPeriod)
		{
			if (policy == EstimationPolicyType.UseForecasts)
			{
				// Uses or fills the cache for this item before the forecasts are built.
				ISeasonalAdjustment rslts = Result(info);
				if (rslts == null)
					rslts = info.PointSpecification == null ? Process(info.TSData, info.Series.Moniker.Name, info.PointSpecification) : Process(info.TSData, info.Series.Moniker.Name, info.PointSpecification);

				// The result may still be null here if no processor handled the item.
				return new SAForecasts(info.EstimationSpecification, rslts);
			}
			else if (policy == EstimationPolicyType.Complete)
				return (ISASpecification)info.DomainSpecification.Clone();

			// Policies other than UseForecasts and Complete go to the processors; the first
			// non-null method is used, and null comes back if none applies.
			foreach (ISAProcessor i in m_processors)
			{
				ISASpecification rslts = i.CreateMethod(info, frozenPeriod, policy);
				if (rslts != null)
					return rslts;
			}
			return null;
		}

		/// <summary>
		/// Gets or sets the open SA processings.
		/// </summary>
		public List<SAProcessing> OpenProcessings
		{
			get { return m_openprocessings; }
			set { m_openprocessings = value; }
		}
		private List<SAProcessing> m_openprocessings = new List<SAProcessing>();

		/// <summary>
		/// Gets the output factories.
		/// </summary>
		public List<ISAOutputFactory> Output
		{
			get { return m_output; }
		}

		/// <summary>
		/// Gets the diagnostics available.
		/// </summary>
		public List<ISADiagnosticsFactory> Diagnostics
		{
			get { return m_tests; }
		}

		/// <summary>
		/// Adds a new ISADiagnosticFactory to the current processing configuration
		/// </summary>
		public ISADiagnosticsFactory AddDiagnostics(string module, string impl)
		{
			// A null factory is returned to the caller without being added to the list.
			ISADiagnosticsFactory factory = Design.Singleton.Create<ISADiagnosticsFactory>(module, impl);
			if (factory != null)
				m_tests.Add(factory);
			return factory;
		}

		/// <summary>
		/// Adds a new ISAOutputFactory to the current processing configuration
		/// </summary>
		public ISAOutputFactory AddOutput(string module, string impl)
		{
			ISAOutputFactory factory = Design.Singleton.Create<ISAOutputFactory>(module, impl);
			if (factory != null)
				m_output.Add(factory);
			return factory;
		}

		/// <summary>
		/// Creates and sets the current repository.
		/// </summary>
		public ISARepository SetRepository(string module, string impl)
		{
			// When creation yields null the current repository is kept.
			ISARepository factory = Design.Singleton.Create<ISARepository>(module, impl);
			if (factory != null)
				m_repository = factory;
			return factory;
		}

		/// <summary>
		/// Gets or sets the current repository object.
		/// </summary>
		public ISARepository Repository
		{
			get { return m_repository; }
			set { m_repository = value; }
		}
		private ISARepository m_repository;

		private List<ISAProcessor> m_processors = new List<ISAProcessor>();
		private List<ISAOutputFactory > m_output = new List<ISAOutputFactory>();
		private List<ISADiagnosticsFactory> m_tests = new List<ISADiagnosticsFactory>();
		#endregion Outputs

		#region Singleton

		/// <summary>
		/// Created on first use of the type; the constructor registers the default processors and
		/// diagnostics.
		/// </summary>
		private static readonly SAManager g_instance = new SAManager();

		/// <summary>
		/// Private constructor, handles default assignments at program startup.
		/// </summary>
		private SAManager()
		{
			// No repository is set here, so Repository stays null until SetRepository or the
			// setter is used.
			SetDefault(null);
		}

		/// <summary>
		/// Initialzes the SA Manager to library default
		/// </summary>
		public void SetDefault(ISARepository repository)
		{
			// set repository if provided
			if (repository != null)
				m_repository = repository;

			// Add default processors
			m_processors.Add(new TramoSeatsProcessor());
			// Each call appends the defaults again without clearing, so calling SetDefault on the
			// instance after construction registers every processor and factory twice.
			m_processors.Add(new X12Processor());
			m_processors.Add(new X13Processor());

			// add default tests
			m_tests.Add(CoherenceDiagnosticsFactory.Default);
			m_tests.Add(SpectralDiagnosticsFactory.Default);
			m_tests.Add(ResidualsDiagnosticsFactory.Default);
			m_tests.Add(ResidualSeasonalityDiagnosticsFactory.Default);

			m_tests.Add(OutliersDiagnosticsFactory.Default);
			m_tests.Add(SeatsDiagnosticsFactory.Default);
			m_tests.Add(MDiagnosticsFactory.Default);
		}
		#endregion Singleton

		/// <summary>
		/// Disposes of all internal structures
		/// </summary>
		public void Dispose()
		{
			// Disposes the repository first, then outputs, diagnostics and processors. Lists are
			// not cleared, so a second Dispose disposes the same objects again.
			if (m_repository != null)
				m_repository.Dispose();
			foreach (ISAOutputFactory o in m_output)
				o.Dispose();
			foreach (ISADiagnosticsFactory t in m_tests)
				t.Dispose();
			foreach (ISAProcessor p in m_processors)
				p.Dispose();
		}
	}
}
