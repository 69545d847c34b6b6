/*
 * Wraps ARIMA-type models as Windows Forms data objects that present them as a table, with one
 * block of rows per model. Each block holds a label row, the innovation variance and one row of
 * coefficients per lag polynomial. Each constructor first walks the models to collect row headers,
 * variances and coefficient arrays while tracking the longest array. It then sizes a
 * TableInformation from those and fills it block by block with the second Add overload. Table
 * formats go through TableFormatter, the UCARIMA object can also serialize its model to XML, and
 * if building throws, the table stays null.
 */
namespace CylaTec.Fmt
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.IO;

	using CylaTec;
	using CylaTec.Arima;
	using TSSXml;
    using CylaTec.UCArima;
    using CylaTec;
    using TSSXml.Arima;
    using System.Xml.Serialization;

	/// <summary>
	/// Table of an unobserved-components model: an optional block for the aggregate model followed
	/// by one block per component.
	/// </summary>
	public class UCArimaDataObject : IDataObject
	{
		private const string VAR = "Innovation variance";

		private const string AR = "AR";
		private const string D = "D";
		private const string MA = "MA";

		private UCModel m_ucm;
		private string[] m_cnames;
		/// <summary>
		/// Stays null when construction throws; GetData still passes it to TableFormatter for every
		/// non-XML format.
		/// </summary>
		private TableInformation m_table;

		public UCArimaDataObject(UCModel model, string[] names)
		{
			m_ucm = model;
			m_cnames = names;
			
			try
			{
				// FIRST COLUMN IS THE COEFFICIENTS AND THE INNOVATIONS
				List<string> rheaders = new List<string>();
				List<double> vars = new List<double>();
				List<double[]> coefs = new List<double[]>();
				int pmax = 0;

				// When the aggregate exists, it is added first under the label "model", so its
				// block takes rows 0-4 and the components follow.
				IArimaModel sum = m_ucm.Sum();
				if (sum != null)
				{
					Add("model", sum, rheaders, vars, coefs, ref pmax);
				}
				for (int i = 0; i < m_ucm.ComponentsCount; i++)
				{
					// Names are indexed by component position, not by table block, so names needs
					// at least ComponentsCount entries. A shorter array, or a component for which
					// the cast yields null, throws here and leaves m_table null.
					Add(m_cnames == null ? string.Empty : m_cnames[i], m_ucm.Component(i) as IArimaModel, rheaders, vars, coefs, ref pmax);
				}
				// Sized from the header list and pmax, the longest coefficient array seen, because
				// each polynomial is written into a single row starting at column 0.
				m_table = new TableInformation(rheaders.ToArray(), pmax);
				int row = 0;
				// vars has one entry per added model, aggregate included, so this runs once per
				// five-row block; row is carried from call to call.
				for (int k = 0; k < vars.Count; k++)
				{
					Add(m_table, vars, coefs, ref row);
				}
			}
			catch
			{
				m_table = null;
			}
		}

		/// <summary>
		/// Fills one five-row block and leaves row on the next block's label row. The block index
		/// comes from row. With row = 5: n = 1 and start = 3, the variance goes to row 6,
		/// filter[3..5] go to rows 7-9, and row ends at 10. The label row gets no data.
		/// </summary>
		private void Add(TableInformation table, List<double> variances, List<double[]> filter, ref int row)
		{
			// ADD NAME ROW
			int n = row / 5;
			int start = 3 * n;

			// ADD INNOVATION VARIANCE
			table.Data[++row, 0] = variances[n];

			// ADD THE COEFFICIENTS
			for (int i = 0; i < 3; i++)
			{
				++row;
				// filter stores AR, D and MA per model in that order, matching the header order
				// set by the other Add.
				double[] w = filter[start + i];
				for (int j = 0; j < w.Length; j++)
				{
					table.Data[row, j] = w[j];
				}
			}
			// ADD THE END ROW
			++row;
		}

		/// <summary>
		/// Appends five headers, one variance and three coefficient arrays per model; these counts
		/// must stay in step with the 5 and 3 used when filling, or the blocks shift.
		/// </summary>
		private void Add(string name, IArimaModel m, List<string> rheaders, List<double> variances, List<double[]> filter, ref int pmax)
		{
			rheaders.Add(name);

			rheaders.Add(VAR);
			variances.Add(m.InnovationVariance);

			rheaders.Add(AR);
			double[] w = m.StationaryAR.Coefficients;
			filter.Add(w);
			// pmax keeps the longest polynomial over all models so the table is wide enough for
			// every row.
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}

			rheaders.Add(D);
			w = m.NonStationaryAR.Coefficients;
			filter.Add(w);
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}

			rheaders.Add(MA);
			w = m.MA.Coefficients;
			filter.Add(w);
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}
		}

		#region IDataObject Members

		public object GetData(Type format)
		{
			return null;
		}

		public object GetData(string format)
		{
			// XML is built from the model itself, not from m_table.
			if (format == TSSFormats.XmlFmt)
			{
				return GetXml();
			}
            return new TableFormatter().GetData(format, m_table);
        }

		private object GetXml()
		{
			XmlSerializer x = new XmlSerializer(typeof(XmlUCArimaModel));
			StringWriter sw = new StringWriter();
			
			try
			{
				XmlUCArimaModel ucmodel = new XmlUCArimaModel();
				// Copies the model into the serializable XmlUCArimaModel; any failure in copying
				// or serializing returns null instead of throwing.
				ucmodel.Copy(m_ucm);
				x.Serialize(sw, ucmodel);
				sw.Close();
				return sw.ToString();
			}
			catch
			{
				return null;
			}
		}

		public object GetData(string format, bool autoConvert)
		{
			return this.GetData(format);
		}

		public bool GetDataPresent(Type format)
		{
			return false;
		}

		public bool GetDataPresent(string format)
		{
			// Must list the same formats as GetFormats.
			return format == TSSFormats.XmlFmt || format == TSSFormats.ExcelFmt || format == DataFormats.Text;
		}

		public bool GetDataPresent(string format, bool autoConvert)
		{
			return this.GetDataPresent(format);
		}

		public string[] GetFormats()
		{
			return new string[]{TSSFormats.XmlFmt, TSSFormats.ExcelFmt, DataFormats.Text};
		}

		public string[] GetFormats(bool autoConvert)
		{
			return GetFormats();
		}

		public void SetData(object data)
		{
		}

		public void SetData(Type format, object data)
		{
		}

		public void SetData(string format, object data)
		{
		}

		public void SetData(string format, bool autoConvert, object data)
		{
		}
		#endregion
	}


	/// <summary>
	/// Same five-row table layout as UCArimaDataObject, built from a plain list of models, with no
	/// aggregate block and no XML format.
	/// </summary>
	public class ArimaDataObject : IDataObject
	{
		private const string VAR = "Innovation variance";

		private const string AR = "AR";
		private const string D = "D";
		private const string MA = "MA";

		private IList<IArimaModel> m_models;

		private string[] m_cnames;
		private TableInformation m_table;

		public ArimaDataObject(IList<IArimaModel> models, string[] names)
		{
			m_models = models;
			m_cnames = names;
			
			try
			{
				// FIRST COLUMN IS THE COEFFICIENTS AND THE INNOVATIONS
				List<string> rheaders = new List<string>();
				List<double> vars = new List<double>();
				List<double[]> coefs = new List<double[]>();
				int pmax = 0, count = 0;
				foreach(IArimaModel m in m_models)
				{
					// count only advances when names are given; names needs one entry per model or
					// the table ends up null.
					Add(m_cnames == null ? string.Empty : m_cnames[count++], m, rheaders, vars, coefs, ref pmax);
				}
				m_table = new TableInformation(rheaders.ToArray(), pmax);
				int row = 0;
				for (count = 0; count < m_models.Count; count++)
				{
					Add(m_table, vars, coefs, ref row);
				}
			}
			catch
			{
				m_table = null;
			}
		}

		private void Add(TableInformation table, List<double> variances, List<double[]> filter, ref int row)
		{
			// ADD NAME ROW
			int n = row / 5;
			int start = 3*n;

			// ADD INNOVATION VARIANCE
			table.Data[++row, 0] = variances[n];

			// ADD THE COEFFICIENTS
			for (int i = 0; i < 3; i++)
			{
				++row;
				double[] w = filter[start+i];
				for (int j = 0; j < w.Length; j++)
				{
					table.Data[row, j] = w[j];
				}
			}
			// ADD THE END ROW
			++row;
		}

		private void Add(string name, IArimaModel m, List<string> rheaders, List<double> variances, List<double[]> filter, ref int pmax)
		{
			rheaders.Add(name);

			rheaders.Add(VAR);
			variances.Add(m.InnovationVariance);

			rheaders.Add(AR);
			double[] w = m.StationaryAR.Coefficients;
			filter.Add(w);
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}

			rheaders.Add(D);
			w = m.NonStationaryAR.Coefficients;
			filter.Add(w);
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}

			rheaders.Add(MA);
			w = m.MA.Coefficients;
			filter.Add(w);
			if (w.Length > pmax)
			{
				pmax = w.Length;
			}
		}

		#region IDataObject Members

		public object GetData(Type format)
		{
			return null;
		}

		public object GetData(string format)
		{
            return new TableFormatter().GetData(format, m_table);
		}

		public object GetData(string format, bool autoConvert)
		{
			return this.GetData(format);
		}

		public bool GetDataPresent(Type format)
		{
			return false;
		}

		public bool GetDataPresent(string format)
		{
			return format == TSSFormats.ExcelFmt || format == DataFormats.Text;
		}

		public bool GetDataPresent(string format, bool autoConvert)
		{
			return this.GetDataPresent(format);
		}

		public string[] GetFormats()
		{
			return new string[]{TSSFormats.ExcelFmt, DataFormats.Text};
		}

		public string[] GetFormats(bool autoConvert)
		{
			return GetFormats();
		}

		public void SetData(object data)
		{
		}

		public void SetData(Type format, object data)
		{
		}

		public void SetData(string format, object data)
		{
		}

		public void SetData(string format, bool autoConvert, object data)
		{
		}
		#endregion
	}

    /// <summary>
    /// Tables linear models in four-row blocks: label, innovation variance, AR and MA.
    /// </summary>
    public class LinearModelDataObject : IDataObject
    {
        private const string VAR = "Innovation variance";

        private const string AR = "AR";
        private const string MA = "MA";
        IList<ILinearModel> m_models;

        private string[] m_cnames;
        private TableInformation m_table;

        public LinearModelDataObject(IList<ILinearModel> models, string[] names)
        {
            m_models = models;
            m_cnames = names;

            try
            {
                // FIRST COLUMN IS THE COEFFICIENTS AND THE INNOVATIONS
                List<string> rheaders = new List<string>();
                List<double> vars = new List<double>();
                List<double[]> coefs = new List<double[]>();
                int pmax = 0, count = 0;
                foreach (ILinearModel m in m_models)
                {
                    Add(m_cnames == null ? string.Empty : m_cnames[count++], m, rheaders, vars, coefs, ref pmax);
                }
                m_table = new TableInformation(rheaders.ToArray(), pmax);
                int row = 0;
                for (count = 0; count < m_models.Count; count++)
                {
                    Add(m_table, vars, coefs, ref row);
                }
            }
            catch
            {
                m_table = null;
            }
        }

        private void Add(TableInformation table, List<double> variances, List<double[]> filter, ref int row)
        {
            // ADD NAME ROW
            int n = row / 4;
            int start = 2 * n;

            // ADD INNOVATION VARIANCE
            table.Data[++row, 0] = variances[n];

            // ADD THE COEFFICIENTS
            for (int i = 0; i < 2; i++)
            {
                ++row;
                double[] w = filter[start + i];
                for (int j = 0; j < w.Length; j++)
                {
                    table.Data[row, j] = w[j];
                }
            }
            // ADD THE END ROW
            ++row;
        }

        private void Add(string name, ILinearModel m, List<string> rheaders, List<double> variances, List<double[]> filter, ref int pmax)
        {
            // The filter's denominator weights become the AR row and its numerator weights the MA
            // row.
            CylaTec.Maths.LinearFilters.IRFilter f = m.Filter;
            rheaders.Add(name);

            rheaders.Add(VAR);
            variances.Add(m.InnovationVariance);

            rheaders.Add(AR);
            double[] w = f.Denominator.Weights;
            // Reversed before storage, so the table lists the weights in the opposite order to
            // Weights.
            Array.Reverse(w);
            filter.Add(w);
            if (w.Length > pmax)
            {
                pmax = w.Length;
            }
            rheaders.Add(MA);
            w = f.Numerator.Weights;
            Array.Reverse(w);
            filter.Add(w);
            if (w.Length > pmax)
            {
                pmax = w.Length;
            }
        }

        #region IDataObject Members

        public object GetData(Type format)
        {
            return null;
        }

        public object GetData(string format)
        {
            return new TableFormatter().GetData(format, m_table);
        }

        public object GetData(string format, bool autoConvert)
        {
            return this.GetData(format);
        }

        public bool GetDataPresent(Type format)
        {
            return false;
        }

        public bool GetDataPresent(string format)
        {
            // Only table formats are offered; there is no XML branch here.
            return format == TSSFormats.ExcelFmt || format == DataFormats.Text;
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            return this.GetDataPresent(format);
        }

        public string[] GetFormats()
        {
            return new string[] { TSSFormats.ExcelFmt, DataFormats.Text };
        }

        public string[] GetFormats(bool autoConvert)
        {
            return GetFormats();
        }

        public void SetData(object data)
        {
        }

        public void SetData(Type format, object data)
        {
        }

        public void SetData(string format, object data)
        {
        }

        public void SetData(string format, bool autoConvert, object data)
        {
        }
        #endregion
    }
}
