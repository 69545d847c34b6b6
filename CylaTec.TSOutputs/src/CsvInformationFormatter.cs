using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Writes information sets as a csv matrix: one row per set, one column per item. An item is an
	/// information path ("residuals.lb"), optionally followed by ":n" for an item that spans n columns
	/// (a diagnostic: quality and value; a regression item: [description,] coefficient and t-stat; a test:
	/// value and p-value).
	/// </summary>
	public class CsvInformationFormatter
	{
		/// <summary>
		/// The field separator: ';' where the current culture writes numbers with a decimal comma, else ','.
		/// </summary>
		public static char Comma
		{
			get { return NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," ? ';' : ','; }
		}

		/// <summary>
		/// Writes one field, quoted when it holds the separator, a quote or a line break.
		/// </summary>
		public static void Write(string txt, TextWriter writer)
		{
			if (string.IsNullOrEmpty(txt))
				return;
			if (txt.IndexOfAny(new[] { Comma, '"', '\n', '\r' }) >= 0)
				writer.Write("\"" + txt.Replace("\"", "\"\"") + "\"");
			else
				writer.Write(txt);
		}

		public void Format(TextWriter writer, IList<InformationSet> infos, string[] items, bool header)
		{
			char ch = Comma;
			string[] names = new string[items.Length];
			int[] cols = new int[items.Length];
			for (int i = 0; i < items.Length; ++i)
			{
				names[i] = items[i];
				cols[i] = 1;
				int pos = items[i].LastIndexOf(':');
				int n;
				if (pos > 0 && int.TryParse(items[i].Substring(pos + 1), out n) && n > 0)
				{
					names[i] = items[i].Substring(0, pos);
					cols[i] = n;
				}
			}
			if (header)
			{
				for (int i = 0; i < items.Length; ++i)
				{
					if (i > 0)
						writer.Write(ch);
					Write(names[i], writer);
					for (int j = 1; j < cols[i]; ++j)
						writer.Write(ch);
				}
				writer.WriteLine();
			}
			foreach (InformationSet info in infos)
			{
				for (int i = 0; i < items.Length; ++i)
				{
					if (i > 0)
						writer.Write(ch);
					Information<object> item = info.Search<object>(names[i]);
					string[] fields = Fields(item == null ? null : item.Value, cols[i]);
					for (int j = 0; j < cols[i]; ++j)
					{
						if (j > 0)
							writer.Write(ch);
						Write(fields[j], writer);
					}
				}
				writer.WriteLine();
			}
		}

		/// <summary>
		/// Splits a value into n fields; the ones it can't fill stay empty.
		/// </summary>
		private static string[] Fields(object obj, int n)
		{
			string[] fields = new string[n];
			if (obj == null)
				return fields;
			List<string> all = new List<string>();
			RegItem reg = obj as RegItem;
			StatisticalTest test = obj as StatisticalTest;
			if (obj is SADiagnostic)
			{
				SADiagnostic diag = (SADiagnostic)obj;
				all.Add(diag.Quality.ToString());
				all.Add(ToString(diag.Value));
			}
			else if (n > 1 && reg != null)
			{
				if (n > 2)
					all.Add(reg.Description);
				all.Add(ToString(reg.Coefficient));
				all.Add(reg.StdError != 0 ? ToString(reg.Coefficient / reg.StdError) : null);
			}
			else if (n > 1 && test != null)
			{
				all.Add(ToString(test.Value));
				all.Add(ToString(test.PValue));
			}
			else if (obj is double)
				all.Add(ToString((double)obj));
			else
				all.Add(obj.ToString());
			for (int i = 0; i < n && i < all.Count; ++i)
				fields[i] = all[i];
			return fields;
		}

		private static string ToString(double d)
		{
			return double.IsNaN(d) ? null : d.ToString(CultureInfo.CurrentCulture);
		}
	}
}
