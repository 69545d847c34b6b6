using System;

namespace Spreadsheet
{
    /// <summary>
    /// Represents a value in a cell in a Spreadsheet.
    /// </summary>
    public struct CellValue : IEquatable<CellValue>
    {
        /// <summary>
        /// The type of value represented by this <see cref="CellValue"/>.
        /// </summary>
        private readonly CellValueType cellType;

        /// <summary>
        /// The value of the cell.
        /// </summary>
        private readonly object value;

        #region Constructors

        /// <summary>
        /// Creates a label <see cref="CellValue"/>.
        /// </summary>
        public static CellValue Label(string label)
        {
            // A null label is kept as it is, giving CellType Label with a null Value.
            return new CellValue(CellValueType.Label, label);
        }

        /// <summary>
        /// Creates a number <see cref="CellValue"/>.
        /// </summary>
        public static CellValue Number(double number)
        {
            return new CellValue(CellValueType.Number, number);
        }

        /// <summary>
        /// Creates a <see cref="System.DateTime"/> <see cref="CellValue"/>.
        /// </summary>
        public static CellValue DateTime(DateTime datetime)
        {
            return new CellValue(CellValueType.DateTime, datetime);
        }

        /// <summary>
        /// Creates a Boolean <see cref="CellValue"/>.
        /// </summary>
        public static CellValue Bool(bool b)
        {
            return new CellValue(CellValueType.Bool, b);
        }

        /// <summary>
        /// Creates a <see cref="CellValue"/> from an arbitrary object. This might be a string (label), a double (number), a <see cref="DateTime"/>(datetime), or a bool (Boolean). If it's anything else, we'll use o.ToString() as the label.
        /// </summary>
        public static CellValue Object(object o)
        {
            if (o is string) return Label((string)o);
            if (o is double) return Number((double)o);
            if (o is DateTime) return DateTime((DateTime)o);
            if (o is bool) return Bool((bool)o);
            // Any other type becomes a label, so an int 5 gives Label "5" rather than Number 5.0.
            // A null o reaches ToString and throws NullReferenceException.
            return Label(o.ToString());
        }

        /// <summary>
        /// An empty cell, with a value of <c>null</c>.
        /// </summary>
        public static readonly CellValue Empty = default(CellValue);

        #endregion

        #region Implicit casts

        /// <summary>
        /// Each implicit cast goes through its factory method, so a cast and a direct call produce
        /// equal values.
        /// </summary>
        public static implicit operator CellValue(string str)
        {
            return Label(str);
        }

        public static implicit operator CellValue(double number)
        {
            return Number(number);
        }

        public static implicit operator CellValue(DateTime datetime)
        {
            return DateTime(datetime);
        }

        public static implicit operator CellValue(bool b)
        {
            return Bool(b);
        }

        #endregion

        /// <summary>
        /// Private constructor for <see cref="CellValue"/>s that ensures only internally created instances are allowed.
        /// </summary>
        private CellValue(CellValueType cellType, object value)
        {
            this.cellType = cellType;
            this.value = value;
        }

        /// <summary>
        /// The <see cref="CellValueType"/> of this <see cref="CellValue"/>.
        /// </summary>
        public CellValueType CellType
        {
            get
            {
                return cellType;
            }
        }

        /// <summary>
        /// The value of this <see cref="CellValue"/>.
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// Returns whether or not this <see cref="CellValue"/> is equal to the <paramref name="other"/> one.
        /// </summary>
        public bool Equals(CellValue other)
        {
            // object.Equals compares the boxed contents, so two Number(1.0) values are equal, and
            // Number(double.NaN) equals itself because double.Equals treats NaN as equal to NaN.
            // Type and value must both match, so Label("1") never equals Number(1).
            return cellType == other.cellType && object.Equals(value, other.value);
        }

        #region Object overrides

        /// <summary>
        /// Returns whether or not this <see cref="CellValue"/> is equal to the argument (assuming it is a <see cref="CellValue"/>).
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null obj, or anything that is not a CellValue, is unequal. This includes a raw
            // string or double that would convert implicitly.
            if (!(obj is CellValue)) return false;
            return Equals((CellValue)obj);
        }

        /// <summary>
        /// Returns a hash code for this <see cref="CellValue"/>.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal values always give equal hashes, which keeps this consistent with Equals. A
            // null value, as in Empty, adds 0.
            return cellType.GetHashCode() + (value == null ? 0 : value.GetHashCode());
        }

        #endregion
    }
}
