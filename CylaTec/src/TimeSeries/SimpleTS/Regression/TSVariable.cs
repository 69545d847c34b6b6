using System;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

using CultureInfo = System.Globalization.CultureInfo;
using IFormatProvider = System.IFormatProvider;
using Char = System.Char;
using StringBuilder = System.Text.StringBuilder;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Abstract class for scalar intervention variables
	/// like pulses, step, seasonal dummies, etc.
	/// </summary>
	public abstract class AbstractSingleTSVariable : ITSVariable, IEquatable<ITSVariable>, ICloneable, IEquatable<AbstractSingleTSVariable>
	{
		/// <summary>
		/// override this to invoke the comparison Operator.
		/// the type of other is guaranteed to be a subclass of AbstractSingleTSVar.
		/// implementations should not need to check for this.
		/// </summary>
		/// <param name="other">another variable to be compared to ourself.</param>
		/// <returns></returns>
		public abstract bool Equals (AbstractSingleTSVariable other);

		/// <summary>
		/// fetches the data of a contiguous range of dates.
		/// </summary>
		/// <param name="start">starting date of the result.</param>
		/// <param name="data">existing container to store results in.</param>
		public abstract void Data(TSPeriod start, RC data);

		/// <summary>
		/// returns a string that briefly describes the object.
		/// </summary>
		public abstract string Description { get; }


		public abstract bool IsSignificant (TSDomain domain);

		public abstract ComponentType Component { get; }

		public abstract object Clone ();

		public override string ToString ()
		{
			return Description;
		}

		public virtual string ItemDescription (int item)
		{
			return Description;
		}

		public virtual int DefinitionFrequency
		{
			get { return 0; }
		}

		public virtual TSDomain DefinitionDomain
		{
			get { return null; }
		}

		public virtual int Dim
		{
			get { return 1; }
		}

		/// <summary>
		/// A scalar variable fills only the single column at index start.
		/// </summary>
		public virtual void Data(TSDomain domain, System.Collections.Generic.IList<RC> data, int start )
		{
			Data (domain.Start, data[start]);
		}

		public bool Equals (ITSVariable other)
		{
			AbstractSingleTSVariable var = other as AbstractSingleTSVariable;
			if (var == null)
				return false;

			return Equals (var);
		}
	}

	/// <summary>
	/// implements interventions variables by storing the full data for the TS object.
	/// </summary>
	public class TSVariable : AbstractSingleTSVariable, IUserRegVariable, ITSRegVariable
	{
		TSData	m_tsdata;
		ComponentType m_kind;
		string m_desc = String.Empty;

		public TSVariable (TSData tsdata, ComponentType kind)
		{
			m_tsdata = new TSData (tsdata);
			m_kind = kind;
		}

		public TSVariable (TSVariable var)
		{
			// The copy shares the series storage with var; the TSData constructor copies it
			// instead.
			m_tsdata = var.m_tsdata; 
			m_kind = var.m_kind;
			m_desc = var.m_desc;
		}

		public override void Data(TSPeriod start, RC data)
		{
			TSDomain domain = m_tsdata.Domain;
			// Positions of the requested range that fall outside the stored domain are set to zero
			// and the rest is copied. Example: domain of length 10, start 2 periods earlier, data
			// length 5: two zeros, then the first 3 stored values.
			int offset = start - domain.Start;
			int left = offset + data.Length;
			int leftOff = 0;
			int rightOff = data.Length;

			if (offset < 0)
			{
				RC cut = data.Range (0, -offset);
				cut.Set (0.0);

				leftOff = -offset;
				offset = 0;
			}

			int vlength = domain.Length;
			if (left > vlength)
			{
				// Trims the tail: entries past the end of the stored series become zero, so
				// rightOff shrinks by left - vlength.
				RC cut = data.Range (rightOff - left + vlength, rightOff);

				cut.Set (0.0);
				rightOff = rightOff - left + vlength;
				left = vlength;
			}

			data.Range (leftOff, rightOff).Copy (new RC (m_tsdata.Values.InternalStorage(), offset, left, 1));
		}

        public override object Clone()
        {
            return new TSVariable(this);
        }

		public override string Description 
		{
			get { return m_desc; }
		}

		public void SetDescription (string desc)
		{
			m_desc = desc;
		}

		public override int DefinitionFrequency
		{
			get { return m_tsdata.Frequency; }
		}

		public override TSDomain DefinitionDomain
		{
			get { return m_tsdata.Domain; }
		}

		public TSData TSData
		{
			get { return m_tsdata; }
		}

		public override ComponentType Component
		{
			get { return m_kind; }
		}

		public override bool Equals (AbstractSingleTSVariable other)
		{
			TSVariable var = other as TSVariable;
			if (var == null)
				return false;

			if (var.m_kind != m_kind)
				return false;

			// Clones share storage, so a reference check settles them without comparing values.
			if (ReferenceEquals (var.m_tsdata, m_tsdata))
				return true;

			return m_tsdata.Equals (var.m_tsdata);
		}

		public override bool IsSignificant (TSDomain domain)
		{
			// A series of another frequency is never significant, whatever its values.
			if (domain.Frequency != m_tsdata.Frequency)
				return false;

			TSDomain d = domain.Intersection (m_tsdata.Domain);
			if (d.Length <= 0)
				return false;

			int offset = d.Start - m_tsdata.Start;

			RC x = new RC (m_tsdata.Values.InternalStorage(), offset, offset + d.Length, 1);
			// Significant only when some stored value inside the overlap with domain is non-zero.
			return ! x.IsZero;
		}
	}
}
