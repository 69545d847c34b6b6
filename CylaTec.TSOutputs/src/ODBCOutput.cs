/*
 * Stores seasonal adjustment results in an ODBC data source across three tables: Series rows keyed
 * by processing name, source and identifier, plus Models and Observations rows linked to them by
 * SeriesID. Start fixes the processing name, opens the connection and prepares the parameterised
 * commands on it. Each Process call finds or creates the series row, deletes that series' earlier
 * model and observations, then inserts the model and the selected components. End closes the
 * connection. Clear and Process use commands created by Start, so Start must come first, while
 * Delete prepares its own commands.
 */
using System;
using System.Data;
using System.Data.Odbc;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Diagnostics;
using log4net;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.TSOutputs
{
	public class ODBCOutput : ISAOutputInstance
	{
		public static readonly ILog LOGGER =  LogManager.GetLogger(typeof(ODBCOutput));

		/// <summary>
		/// Field initialisers, including the new connection, run before this body. The trend flag
		/// is not taken from the configuration, so m_trend keeps its initial value of true.
		/// </summary>
		public ODBCOutput(ODBCSAOutputConfiguration config)
		{
			m_model = config.SaveModel ;
			m_orig  = config.SaveOriginal ;
			m_sa = config.SaveSA ;
			m_seas = config.SaveSeas ;
			m_irr = config.SaveIrregular ;
			m_cal = config.SaveCalendar ;
			SetConnection(config.DSN);
		}


		/// <summary>
		/// Leaves m_connection null, so no member that uses the connection may be called
		/// afterwards.
		/// </summary>
		public void CloseConnection()
		{
			close();
			m_connection = null;
		}

		/// <summary>
		/// For dsn "SAResults" the connection string becomes DSN=SAResults. open calls this only
		/// while the connection is closed, because ADO.NET rejects changing the string of an open
		/// connection.
		/// </summary>
		public void SetConnection(string dsn)
		{
			m_dsn = dsn;
			m_connection.ConnectionString = "DSN="+m_dsn  ;
		}

		/// <summary>
		/// Does nothing unless the state is Closed, so repeated calls while the connection is open
		/// change nothing.
		/// </summary>
		private void open()
		{
			if (m_connection.State == System.Data.ConnectionState.Closed)
			{
				SetConnection(m_dsn);
				m_connection.Open();
			}
		}

		private void close()
		{
			if (m_connection.State == System.Data.ConnectionState.Open)
				m_connection.Close();
		}


		#region ISAOutput Membres

		/// <summary>
		/// Relies on the select command prepared by Start. For every Series row matching the
		/// current processing, source and identifier, the models and observations are removed by
		/// the ID in the row's first column. Only then are the series rows deleted, so no child row
		/// is left pointing at a deleted series.
		/// </summary>
		public void Clear(TSMoniker id)
		{
			DataTable table = new DataTable();
			SelectSeries(id).Fill(table);
			foreach (DataRow row in table.Rows)
			{
				DeleteModel((int) row[0]);
				DeleteObservations((int) row[0]);
			}
			DeleteSeries(id);
		}


		/// <summary>
		/// Multiplicative is stored as 0 and every other mode as 1.
		/// </summary>
		private short Convert(DecompositionMode type)
		{
			switch(type)
			{
				case DecompositionMode.Multiplicative :
					return 0;
				default :
					return 1;
			}
		}
		
		private void SaveModel(int id, DecompositionMode type, string spec)
		{
			open();
			InsertModel(id, Convert(type), spec);
		}

		private void Process(SASummary summary)
		{
			// get ID
			int id = ID(summary.Moniker);

			// A negative ID means the series row could not be inserted, so nothing is written for
			// this series.
			if (id < 0)
				return;

			// suppression des données existantes
			DeleteModel(id);
			DeleteObservations(id);

			// save model
			if (m_model)
				SaveModel(id, summary.Mode, summary.Spec);

			//save original series
			if (m_orig)
				InsertTimeSeries(id, summary.Orig, (int) ObsType.Original);
			// Each component goes in as its own set of rows tagged with its ObsType code. A null
			// component is skipped inside InsertTimeSeries.
			if (m_trend)
				InsertTimeSeries(id, summary.T, (int) ObsType.Trend);
			if (m_sa)
				InsertTimeSeries(id, summary.SA, (int) ObsType.SA);
			if (m_seas)
				InsertTimeSeries(id, summary.S, (int) ObsType.S);
			if (m_irr)
				InsertTimeSeries(id, summary.I, (int) ObsType.I);
			if (m_cal)
				InsertTimeSeries(id, summary.CAL, (int) ObsType.CAL);

			LOGGER.Debug(summary.Moniker.Name);
		}
		#endregion

		#region IDisposable Membres

		public void Dispose()
		{
			m_connection.Dispose();
		}

		#endregion

		#region PGM

		/// <summary>
		/// Returns the first column of the first matching Series row. If no row exists, AddID
		/// inserts one and this method is called again to read the ID the database assigned.
		/// </summary>
		private int ID(TSMoniker series)
		{
			open();
			OdbcDataAdapter adapter = SelectSeries(series);

			DataTable table = new DataTable();
			adapter.Fill(table);
			if (table.Rows.Count == 0)
				return AddID(series);
			return (int) table.Rows[0][0];
		}

		/// <summary>
		/// Only an OdbcException from the insert becomes -1; other exceptions reach the caller.
		/// </summary>
		private int AddID(TSMoniker series)
		{
			try
			{
				open();
				InsertSeries(series);
			}
			catch(OdbcException)
			{
				return -1;
			}

			return ID(series);
		}

	
		#endregion

		#region SQL Select

		/// <summary>
		/// ODBC placeholders are positional, so the parameters are unnamed and must be added in the
		/// order of the ? markers: processing, source, identifier.
		/// </summary>
		private OdbcCommand InitSelectSeries()
		{
			OdbcCommand cmd = new OdbcCommand(g_SelectSeries, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.NText);
			cmd.Prepare();
			return cmd;
		}

		/// <summary>
		/// The adapter wraps the shared command, so each call overwrites the values set by the
		/// previous call. Fill opens and then closes the connection itself when it finds it closed.
		/// </summary>
		private OdbcDataAdapter SelectSeries(TSMoniker id)
		{
			m_selectseriesCmd.Parameters[0].Value = m_processing;
			m_selectseriesCmd.Parameters[1].Value = id.Source;
			m_selectseriesCmd.Parameters[2].Value = id.Id;
			return new OdbcDataAdapter(m_selectseriesCmd);
		}

		private OdbcCommand InitInsertSeries()
		{
			OdbcCommand cmd = new OdbcCommand(g_InsertSeries, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.NText);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Prepare();
			return cmd;
		}

		private void InsertSeries(TSMoniker id)
		{
			m_insertseriesCmd.Parameters[0].Value = m_processing;
			m_insertseriesCmd.Parameters[1].Value = id.Source;
			m_insertseriesCmd.Parameters[2].Value = id.Id;
			m_insertseriesCmd.Parameters[3].Value = id.Name;
			m_insertseriesCmd.ExecuteNonQuery();
		}

		private OdbcCommand InitDeleteModel()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteModel, m_connection);
			cmd.Parameters.Add("", OdbcType.Int);
			cmd.Prepare();
			return cmd;
		}

		private OdbcCommand InitDeleteObservations()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteObservations, m_connection);
			cmd.Parameters.Add("", OdbcType.Int);
			cmd.Prepare();
			return cmd;
		}

		private OdbcCommand InitDeleteSeries()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteSeries, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.VarChar);
			cmd.Parameters.Add("", OdbcType.NText);
			cmd.Prepare();
			return cmd;
		}

		/// <summary>
		/// The three processing-wide commands are built by Delete, not by Start, and are not
		/// prepared.
		/// </summary>
		private OdbcCommand InitDeleteProcessing()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteProcessing, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			return cmd;
		}

		private OdbcCommand InitDeleteAllObservations()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteAllObservations, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			return cmd;
		}

		private OdbcCommand InitDeleteAllModels()
		{
			OdbcCommand cmd = new OdbcCommand(g_DeleteAllModels, m_connection);
			cmd.Parameters.Add("", OdbcType.VarChar);
			return cmd;
		}

		private void DeleteSeries(TSMoniker id)
		{
			m_deleteseriesCmd.Parameters[0].Value = m_processing;
			m_deleteseriesCmd.Parameters[1].Value = id.Source;
			m_deleteseriesCmd.Parameters[2].Value = id.Id;
			m_deleteseriesCmd.ExecuteNonQuery();
		}

		private void DeleteProcessing(string name)
		{
			m_deleteprocessingCmd.Parameters[0].Value = name;
			m_deleteprocessingCmd.ExecuteNonQuery();
		}


		private void DeleteModel(int id)
		{
			m_deletemodelCmd.Parameters[0].Value = id;
			m_deletemodelCmd.ExecuteNonQuery();
		}

		private void DeleteObservations(int id)
		{
			m_deleteobservationsCmd.Parameters[0].Value = id;
			m_deleteobservationsCmd.ExecuteNonQuery();
		}

		private void DeleteAllObservations(string name)
		{
			m_deleteallobservationsCmd.Parameters[0].Value = name;
			m_deleteallobservationsCmd.ExecuteNonQuery();
		}
	
		private void DeleteAllModels(string name)
		{
			m_deleteallmodelsCmd.Parameters[0].Value = name;
			m_deleteallmodelsCmd.ExecuteNonQuery();
		}

		private OdbcCommand InitInsertModel()
		{
			OdbcCommand cmd = new OdbcCommand(g_InsertModel, m_connection);
			cmd.Parameters.Add("", OdbcType.Int);
			cmd.Parameters.Add("", OdbcType.SmallInt);
			cmd.Parameters.Add("", OdbcType.NText);
			cmd.Prepare();
			return cmd;
		}

		private OdbcCommand InitInsertObservation()
		{
			OdbcCommand cmd = new OdbcCommand(g_InsertObs, m_connection);
			cmd.Parameters.Add("", OdbcType.Int);
			cmd.Parameters.Add("", OdbcType.Date);
			cmd.Parameters.Add("", OdbcType.Double);
			cmd.Parameters.Add("", OdbcType.SmallInt);
			cmd.Prepare();
			return cmd;
		}

		private void InsertModel(int id, short type, string xmlModel)
		{
			m_insertmodelCmd.Parameters[0].Value = id;
			m_insertmodelCmd.Parameters[1].Value = type;
			m_insertmodelCmd.Parameters[2].Value = xmlModel;
			m_insertmodelCmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The observation date is the period's LastDay, converted to DateTime.
		/// </summary>
		private void InsertObservation(int id, TSPeriod period, double val, short type)
		{
			m_insertobsCmd.Parameters[0].Value = id;
			m_insertobsCmd.Parameters[1].Value = period.LastDay.ToDateTime() ;
			m_insertobsCmd.Parameters[2].Value = val;
			m_insertobsCmd.Parameters[3].Value = type;
			m_insertobsCmd.ExecuteNonQuery();
		}

		
		/// <summary>
		/// Writes one row per value and advances the period by one at each step. A series of length
		/// 3 starting at period p gives rows for p, p+1 and p+2.
		/// </summary>
		private void InsertTimeSeries(int id, TSData s, int type)
		{
			if (s == null)
				return;
			TSPeriod period = s.Start;
			for (int i=0; i<s.Length; ++i, period += 1)
				InsertObservation(id, period, s[i], (short) type);
		}

		#endregion

		#region ISAOutputInstance Membres

		/// <summary>
		/// Probes the DSN by opening it. On success the connection is closed again, so reading this
		/// after Start leaves the connection closed until the next open call. Any exception reads
		/// as false.
		/// </summary>
		public bool IsAvailable
		{
			get 
			{
				try
				{
					open();
					bool res = m_connection.State == ConnectionState.Open;
					if (res)
						m_connection.Close();
					return res;
				}
				catch {
					return false;
				}
			}
		}

		/// <summary>
		/// Observations and models are deleted first because their subqueries find series IDs
		/// through this processing's Series rows. Deleting those rows first would leave the child
		/// rows unmatched.
		/// </summary>
		public void Delete(string name)
		{
			open();
			m_deleteprocessingCmd = InitDeleteProcessing();
			m_deleteallobservationsCmd = InitDeleteAllObservations();
			m_deleteallmodelsCmd = InitDeleteAllModels();
			DeleteAllObservations(name);
			DeleteAllModels(name);
			DeleteProcessing(name);

			m_connection.Close();
		}

		/// <summary>
		/// A null moniker keeps the current processing name, and an empty name, as after End,
		/// becomes TEMP. The connection is opened before any command is prepared, because Prepare
		/// needs an open connection.
		/// </summary>
		public void Start(TSMoniker moniker)
		{
			if (moniker != null)
				m_processing = moniker.ToString();
			if (m_processing == null || m_processing.Length == 0)
				m_processing = "TEMP";
			
			open();

			m_selectseriesCmd = InitSelectSeries();
			m_insertseriesCmd = InitInsertSeries();

			m_deletemodelCmd = InitDeleteModel();
			m_deleteobservationsCmd = InitDeleteObservations();

			m_insertmodelCmd =  InitInsertModel();
			m_insertobsCmd = InitInsertObservation();

			m_deleteseriesCmd = InitDeleteSeries();
		}

		public void Process(TS series, ISASpecification method, ISeasonalAdjustment results)
		{
			Process(new SASummary(series, results, method));
		}

		/// <summary>
		/// The prepared commands are kept but the processing name is cleared, so the next run must
		/// call Start again.
		/// </summary>
		public void End(TSMoniker moniker)
		{
			close();
			m_processing = null;
		}

		public string Name
		{
			get
			{
				return "ODBC";
			}
		}

		#endregion
		private string m_dsn = "SAResults";
		bool m_orig = true, m_sa = true, m_seas = true, m_trend = true, m_irr = true, m_cal = true, m_model = true;
		private OdbcConnection m_connection = new OdbcConnection();
		/// <summary>
		/// The processing name is the first parameter of every per-series Series query.
		/// </summary>
		private string m_processing;
		OdbcCommand m_selectseriesCmd, m_insertseriesCmd;
		OdbcCommand m_deletemodelCmd, m_deleteseriesCmd, m_deleteprocessingCmd, m_deleteobservationsCmd, m_deleteallobservationsCmd, m_deleteallmodelsCmd;
		OdbcCommand m_insertmodelCmd, m_insertobsCmd;

		#region sql Queries


		private string g_SelectSeries = "SELECT * FROM Series WHERE Processing=? AND Source=? AND Identifier=?";
		private string g_InsertSeries = "INSERT INTO Series (Processing, Source, Identifier, Description) VALUES (?,?,?,?)";
		private string g_DeleteSeries ="DELETE FROM Series WHERE Processing=? AND Source=? AND Identifier=?";
		private string g_DeleteProcessing = "DELETE FROM Series WHERE Processing=?";
		private string g_DeleteModel="DELETE FROM Models WHERE SeriesID=?";
		private string g_DeleteObservations="DELETE FROM Observations WHERE SeriesID=?";
		private string g_DeleteAllObservations="DELETE FROM Observations WHERE SeriesID IN (SELECT ID FROM Series WHERE Processing=? )";
		private string g_DeleteAllModels="DELETE FROM Models WHERE SeriesID IN (SELECT ID FROM Series WHERE Processing=? )";
		private string g_InsertObs="INSERT INTO Observations (SeriesID, ObsPeriod, ObsValue, ObsType) VALUES (?,?,?,?)";
		private string g_InsertModel="INSERT INTO Models (SeriesID, DecompositionType, XmlModel) VALUES (?,?,?)";
		#endregion

	}
}
