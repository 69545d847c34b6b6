#region using

using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries;

#endregion

namespace CylaTec.Fmt
{
	/// <summary>
	/// Analyses the exchanged file format to detect the series and dates.
	/// </summary>
	public class TSCollectionAnalyser
	{
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TSCollectionAnalyser"/> class.
		/// </summary>
		public TSCollectionAnalyser()
		{
		}

		#region public methods
		
		/// <summary>
		/// Analyzes the parsed data.
		/// </summary>
		/// <param name="datamatrix">The datamatrix.</param>
		/// <param name="datematrix">The datematrix.</param>
		/// <param name="titlematrix">The titlematrix.</param>
		/// <param name="rows">The rows.</param>
		/// <param name="cols">The cols.</param>
		/// <param name="tscollection">The tscollection.</param>
		/// <returns></returns>
		public bool AnalyseParsedData(double[,] datamatrix, DateTime[,] datematrix, string[,] titlematrix, int rows, int cols, TSCollectionInformation tscollection)
		{
			List<TSInformation> lstTSInfo = new List<TSInformation>();
			
			bool bvertical = false;

			bool bHasTitles = false;
			int nofirstrows = 0;
			int i;
			for (i=0;i<cols;i++)
			{
				// Any title in the first row means series run down the columns; titles are tested
				// first, then the first column.
				if (titlematrix[0,i] != null  && titlematrix[0,i].Length > 0)
				{
					bHasTitles = true;
					bvertical = true;
				}
			}

			if (!bHasTitles)
			{
				for (i=0;i<rows;i++)
				{
  				if (titlematrix[i,0] != null  && titlematrix[i,0].Length > 0)
  				{
  					bHasTitles = true;
  					bvertical = false;
  				}
				}
			}
			
			List<DateTime> dates = new List<DateTime>();
			// DateTime's default value, the minimum, marks an empty date cell; only later dates
			// count as present.
			DateTime refDate = new DateTime();
			if (!bHasTitles)
			{
				// Without titles, a full first row of dates means series on rows; otherwise every
				// row must begin with a date.
				for (i=0;i<cols;i++)
				{
					if (datematrix[0,i] > refDate)
					{
						bvertical = false;
						dates.Add(datematrix[0,i]);
					}
				}
				
				if (dates.Count != cols)
				{
					dates.Clear();
		
					for (i=0;i<rows;i++)
					{
						if (datematrix[i,0] > refDate)
						{
							bvertical = true;
							dates.Add(datematrix[i,0]);
						}
					}
					
					if (dates.Count != rows)
						return false;
				}
			}
			else
			{
				// With titles, the first row or column is a header, so one fewer date is expected.
				nofirstrows = 1;

				if (bvertical)
				{
					for (i=0;i<rows;i++)
					{
						if (datematrix[i,0] > refDate)
							dates.Add(datematrix[i,0]);
					}
					
					// All non-empty dates in the first column are counted, including the header
					// row's cell.
					if (dates.Count != (rows - nofirstrows))
						return false;
				}
				else
				{
					for (i=0;i<cols;i++)
					{
						if (datematrix[0,i] > refDate)
							dates.Add(datematrix[0,i]);
					}
					
					if (dates.Count != (cols - nofirstrows))
						return false;
				}
			}
			
			//Create TSData objects
			int k, j;
			bool bAddSeries = false;
			
			if (bvertical)
			{
				// Column 0 holds dates or labels, so series start at index 1; without titles
				// nofirstrows is 0 and the first data row is used.
				for (j=1;j<cols;j++)
				{
					TSDataCollector collector = new TSDataCollector();
					DateTime d;
					for (k=nofirstrows;k<rows;k++)
					{
						d = dates[k - nofirstrows];
						
						// NaN cells are missing observations and are skipped rather than recorded.
						if (!Double.IsNaN(datamatrix[k,j]))
							collector.AddObservation(d, datamatrix[k,j]);
					}
					
					TSData tsdata = collector.Make(0, TSAggregationType.None);
					
					if (tsdata != null)
					{
						TSInformation tsinfo = new TSInformation();
						tsinfo.Data = tsdata;
						bAddSeries = true;
						//create moniker
						if (titlematrix[0,j] != null &&  titlematrix[0,j].Length > 0)
							tsinfo.Moniker.Name = titlematrix[0,j];
						
						lstTSInfo.Add(tsinfo);
					}
					
				}
			}
			else
			{
				for (j=1;j<rows;j++)
				{
					TSDataCollector collector = new TSDataCollector();
					DateTime d;
					for (k=nofirstrows;k<cols;k++)
					{
						d = dates[k - nofirstrows];
						
						if (!Double.IsNaN(datamatrix[j,k]))
							collector.AddObservation(d, datamatrix[j,k]);
					}
					
					TSData tsdata = collector.Make(0, TSAggregationType.None);
					
					if (tsdata != null)
					{
						TSInformation tsinfo = new TSInformation();
						tsinfo.Data = tsdata;
						
						bAddSeries = true;
						
						//create moniker
						if (titlematrix[j,0] != null && titlematrix[j,0].Length > 0)
							tsinfo.Moniker.Name = titlematrix[j,0];
						
						lstTSInfo.Add(tsinfo);
					}
					
				}
			}
			
			// Returns true if at least one series was built; the collection is left unchanged
			// otherwise.
			if (bAddSeries)
			{
				// now do something with the data series
				tscollection.Items.AddRange(lstTSInfo);
				return true;
			}
			
			return false;
			
		}
		
		/// <summary>
		/// Creates the TS table.
		/// </summary>
		/// <param name="tscollection">The tscollection.</param>
		/// <param name="tstable">The tstable.</param>
		/// <param name="descriptors">The descriptors.</param>
		/// <param name="hastitle">if set to <c>true</c> [hastitle].</param>
		public void CreateTSTable(TSCollectionInformation tscollection, TSTable tstable,List<String> descriptors, ref bool hastitle)
		{
			hastitle = false;
			if (tscollection.Items.Count > 0)
			{
				for (int i=0;i<tscollection.Items.Count;i++)
				{
					TSInformation tsInfo = tscollection.Items[i];
					if (tsInfo != null && tsInfo.Data != null)
					{
						// Index -1 is passed for every series; descriptors are added in the same
						// order, so they line up with the table entries.
						tstable.Insert(-1, tsInfo.Data);
						descriptors.Add(tsInfo.Moniker.Name);
						if (tsInfo.Moniker.Name != null && tsInfo.Moniker.Name.Length > 0)
						{
							hastitle = true;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Cleans the parsed data.
		/// </summary>
		/// <param name="datamatrix">The datamatrix.</param>
		/// <param name="datematrix">The datematrix.</param>
		/// <param name="titlematrix">The titlematrix.</param>
		/// <param name="rows">The rows.</param>
		/// <param name="cols">The cols.</param>
		public void CleanParsedData(ref Double[,] datamatrix,ref DateTime[,] datematrix, ref String[,] titlematrix, ref int rows, ref int cols)
		{
			//remove all empty rows
			DateTime refDate = new DateTime();
			List<int> lstrows = new List<int>();
			List<int> lstcols = new List<int>();
			int j;
			for (int i=0;i<rows;i++)
			{
				bool rowempty = true;
				for (j=0;rowempty && j<cols;j++)
				{
					// A cell counts as filled if it has a number, a date later than the default,
					// or a non-empty title.
					if (!Double.IsNaN(datamatrix[i,j]) || datematrix[i,j] > refDate || (titlematrix[i,j] != null && titlematrix[i,j].Length > 0))
					{
						//if we fins any value set we break from inner loop
						rowempty = false;
					}
				}
				
				// rowempty stays true only for rows with no filled cells; those
				// rows are dropped.
				if (!rowempty)
				{
					//row is valid
					lstrows.Add(i);
				}
			}
			
			rows = lstrows.Count;
			
			double[,] newdatamatrix = new double[rows, cols];
			DateTime[,] newdatematrix = new DateTime[rows, cols];
			String[,] newtitlematrix = new String[rows, cols];
			
			for (int i=0;i<rows;i++)
			{
				for (int k=0;k<cols;k++)
				{
					newdatamatrix[i,k] = datamatrix[lstrows[i],k];
					newdatematrix[i,k] = datematrix[lstrows[i],k];
					newtitlematrix[i,k] = titlematrix[lstrows[i],k];
				}
			}
			
			//remove all empty cols
			for (j=0;j<cols;j++)
			{
				bool colempty = true;
				for (int i=0;colempty && i<rows;i++)
				{
					// Columns are tested on the matrix with rows already removed.
					if (!Double.IsNaN(newdatamatrix[i,j]) || newdatematrix[i,j] > refDate || (newtitlematrix[i,j] != null && newtitlematrix[i,j].Length > 0)) //if we fins any value set we break from inner loop
					{
						colempty = false;
					}
				}
				
				if (!colempty)
				{
					//col not empty so we save it in the lstcols list
					lstcols.Add(j);
				}
			}
			
			cols = lstcols.Count;
			
			// The ref matrices and their sizes are replaced with new arrays, so any other
			// reference to the old arrays sees the untrimmed data.
			datamatrix = new double[rows,cols];
			datematrix = new DateTime[rows,cols];
			titlematrix = new String[rows,cols];
			
			for (j=0;j<cols;j++)
			{
				for (int i=0;i<rows;i++)
				{
					datamatrix[i,j] = newdatamatrix[i,lstcols[j]];
					datematrix[i,j] = newdatematrix[i,lstcols[j]];
					titlematrix[i,j] = newtitlematrix[i,lstcols[j]];
				}
			}
		}
		
		#endregion
	}
}
