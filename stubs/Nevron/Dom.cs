// Stand-in for the commercial Nevron document model (namespace Nevron.Dom): value formatters that turn
// axis and data values into label text.
using System;

namespace Nevron.Dom
{
	public enum DateTimeValueFormat { Date }
	public enum NumericValueFormat { Percent }

	public abstract class NValueFormatter
	{
		internal abstract string FormatValue(object value);
	}

	public class NNumericValueFormatter : NValueFormatter
	{
		string m_format;
		public NNumericValueFormatter(string format) { m_format = format; }
		public NNumericValueFormatter(NumericValueFormat format) { m_format = "0.##%"; }
		internal override string FormatValue(object value) { return Convert.ToDouble(value).ToString(m_format); }
	}

	/// <summary>Formats a value given as an OLE automation date.</summary>
	public class NDateTimeValueFormatter : NValueFormatter
	{
		string m_format;
		public NDateTimeValueFormatter(string format) { m_format = format; }
		public NDateTimeValueFormatter(DateTimeValueFormat format) { m_format = "d"; }
		internal override string FormatValue(object value) { return DateTime.FromOADate(Convert.ToDouble(value)).ToString(m_format); }
	}
}
