namespace CylaTec.SArima
{
    using System;
    using CylaTec.Maths.LinearFilters;
    using CylaTec.Maths.Polynomials;

    /// <summary>
    /// This class defines Seasonal Arima (sarima) models.
    /// </summary>
    public class SArimaSpecification : IEquatable<SArimaSpecification>,IComparable<SArimaSpecification>
    {
        /// <summary>
        /// Creates an empty sarima specification.
        /// </summary>
        public SArimaSpecification()
        {
        }

        /// <summary>
        /// Creates an SArima specification from another.
        /// </summary>
        public SArimaSpecification(SArimaSpecification spec)
        {
            // Copies every order and the frequency field by field, so the copy does not share
            // state with the source.
            m_frequency = spec.m_frequency;
            m_P = spec.m_P;
            m_Q = spec.m_Q;
            m_BP = spec.m_BP;
            m_BQ = spec.m_BQ;
            m_D = spec.m_D;
            m_BD = spec.m_BD;
        }

        /// <summary>
        /// Creates an SArima specification for the specified frequency.
        /// </summary>
        public SArimaSpecification(int freq)
        {
            m_frequency = freq;
            m_P = m_D = m_Q = m_BP = m_BD = m_BQ = 0;
        }
        /// <summary>
        /// Creates an SArima specification from a SArma specification, without differencing.
        /// </summary>
        public SArimaSpecification(SArmaSpecification spec)
        {
            // The differencing orders D and BD are left at 0.
            m_frequency = spec.Frequency;
            m_P = spec.P;
            m_Q = spec.Q;
            m_BP = spec.BP;
            m_BQ = spec.BQ;
        }

        /// <summary>
        /// Initializes the specification.
        /// </summary>
        public void Initialize(int freq)
        {
            // Resets all orders to 0, like the frequency constructor.
            m_frequency = freq;
            m_P = m_D = m_Q = m_BP = m_BD = m_BQ = 0;
        }

        /// <summary>
        /// Specifies an airline sarima specification: (0, 1, 1)(0, 1, 1), if the frequency
        /// is different from 1 and (0, 1, 1) if it is equal to 1.
        /// </summary>
        public void Airline()
        {
            m_P = 0;
            m_D = 1;
            m_Q = 1;
            m_BP = 0;
            // With annual data (frequency 1) there is no seasonal part, so the seasonal orders are
            // forced to 0.
            if (m_frequency != 1)
            {
                m_BD = 1;
                m_BQ = 1;
            }
            else
            {
                m_BD = m_BQ = 0;
            }
        }

        /// <summary>
        /// Determines if this specification corresponds to an airline sarima specification.
        /// </summary>
        public bool IsAirline
        {
            get
            {
                bool isAirline = false;
                // check non seasonal
                if (m_P == 0 && m_Q == 1 && m_D == 1)
                {
                    isAirline = true;
                }
                // The seasonal orders are only checked when there is a seasonal part. With
                // frequency 1, (0,1,1) is enough whatever BP, BD and BQ hold.
                if (m_frequency != 1)
                {
                    if (m_BP != 0 || m_BQ != 1 || m_BD != 1)
                    {
                        isAirline = false;
                    }
                }
                return isAirline;
            }
        }

        /// <summary>
        /// Calcualtes the Arima specification corresponding to the sarima specification after
        /// differencing.
        /// </summary>
        public SArmaSpecification DoStationary()
        {
            SArmaSpecification spec = new SArmaSpecification();
            spec.Frequency = m_frequency;
            spec.P = m_P;
            spec.Q = m_Q;
            spec.BP = m_BP;
            spec.BQ = m_BQ;
            return spec;
        }

        /// <summary>
        /// Copies a SArma specification into the stationary part of the current specification.
        /// </summary>
        public void Copy(SArmaSpecification arma)
        {
            // The differencing orders and the frequency are kept.
            m_P = arma.P;
            m_Q = arma.Q;
            m_BP = arma.BP;
            m_BQ = arma.BQ;
        }

        /// <summary>
        /// Gets the filter corresponding to the differencing of the data.
        /// </summary>
        public BFilter DifferencingFilter
        {
            get
            {
                return BFilter.Promote(UnitRoots.ToPolynomial());
            }
        }

        /// <summary>
        /// Gets the differencing order.
        /// </summary>
        public int DifferenceOrder
        {
            get
            {
                // Total lag order of the differencing. For example, D = 1 and BD = 1 at frequency
                // 12 give 13.
                int rslt = m_D;

                if (m_frequency > 1)
                {
                    if (m_BD > 0)
                    {
                        rslt += m_frequency * m_BD;
                    }
                }
                return rslt;
            }
        }

        /// <summary>
        /// Gets the unit roots of the differencing filter.
        /// </summary>
        public UnitRoots UnitRoots
        {
            get
            {
                UnitRoots unitRoots = new UnitRoots();
                // Each D adds a root of order 1, and each BD adds one of order Frequency when the
                // data are seasonal. This matches DifferenceOrder.
                for (int i = 0; i < D; i++)
                {
                    unitRoots.Add(1);
                }
                if (m_frequency > 1)
                {
                    for (int i = 0; i < BD; i++)
                    {
                        unitRoots.Add(Frequency);
                    }
                }
                return unitRoots;
            }
        }

        /// <summary>
        /// Gets the number of parameters of the model.
        /// </summary>
        public int ParametersCount
        {
            get
            {
                return (m_P + m_BP + m_Q + BQ);
            }
        }

        /// <summary>
        /// Determines if a specification is identical to another one.
        /// </summary>

        public bool Equals(SArimaSpecification other)
        {
            return
                other != null &&
                other.m_frequency == m_frequency &&
                other.m_P == m_P && other.m_D == m_D && other.m_Q == m_Q &&
                other.m_BP == m_BP && other.m_BD == m_BD && other.m_BQ == m_BQ;
        }

        public override bool Equals(object obj)
        {
            SArimaSpecification sspec = obj as SArimaSpecification;
            if (sspec == null)
            {
                return false;
            }
            return Equals(sspec);
        }

        /// <summary>
        /// Makes the specification hashable.
        /// </summary>
        public override int GetHashCode()
        {
            // The sum is order-insensitive, so swapped orders collide in the hash; equal
            // specifications still hash equally, as Equals requires.
            return 
                m_frequency.GetHashCode() +
                m_P.GetHashCode() + m_D.GetHashCode() + m_Q.GetHashCode() +
            m_BP.GetHashCode() + m_BD.GetHashCode() + m_BQ.GetHashCode();
            
        }

        /// <summary>
        /// Gets or sets the frequency of the sarima specification.
        /// </summary>
        public int Frequency
        {
            get
            {
                return m_frequency;
            }
            set
            {
                m_frequency = value;
            }
        }

        /// <summary>
        /// Gets or sets the order of the p (stationary) autoregressive part.
        /// </summary>
        public int P
        {
            get
            {
                return m_P;
            }
            set
            {
                // The setters accept P and Q in 0..3 and the seasonal orders in 0..1; D is
                // unchecked. The constructors and Copy assign the fields directly and bypass these
                // limits.
                if (value < 0 || value > 3)
                {
                    throw new Arima.ArimaException("sarima_err_out");
                }
                else
                {
                    m_P = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the order of the differencing.
        /// </summary>
        public int D
        {
            get
            {
                return m_D;
            }
            set
            {
                m_D = value;
            }
        }

        /// <summary>
        /// Gets or sets the order of the q (stationary) moving average part.
        /// </summary>
        public int Q
        {
            get
            {
                return m_Q;
            }
            set
            {
                if (value < 0 || value > 3)
                {
                    throw new Arima.ArimaException("sarima_err_out");
                }
                else
                {
                    m_Q = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the order of the seasonal (stationary) autoregressive part.
        /// </summary>
        public int BP
        {
            get
            {
                return m_BP;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Arima.ArimaException("sarima_err_out");
                }
                else
                {
                    m_BP = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the order of the seasonal differencing.
        /// </summary>
        public int BD
        {
            get
            {
                return m_BD;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Arima.ArimaException("sarima_err_out");
                }
                else
                {
                    m_BD = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the order of the BQ (stationary) seasonal moving average part.
        /// </summary>
        public int BQ
        {
            get
            {
                return m_BQ;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Arima.ArimaException("sarima_err_out");
                }
                m_BQ = value;
            }
        }

        /// <summary>
        /// Returns a string describing the specification.
        /// </summary>
        /// <returns>A string describing the specification.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder rslt = new System.Text.StringBuilder();
            rslt.Append('(');
            rslt.Append(this.P).Append(',');
            rslt.Append(this.D).Append(',');
            rslt.Append(this.Q).Append(')');
            // The seasonal part is written only for seasonal frequencies. For example,
            // "(0,1,1)(0,1,1)".
            if (this.Frequency > 1)
            {
                rslt.Append('(');
                rslt.Append(this.BP).Append(',');
                rslt.Append(this.BD).Append(',');
                rslt.Append(this.BQ).Append(')');
            }
            return rslt.ToString();
        }


        /// <summary>
        /// Sorts by descending BD, then BQ, BP, D, Q and P; frequency is not compared. other must
        /// not be null.
        /// </summary>
        public int CompareTo(SArimaSpecification other)
        {
            // BD == 1 -> first, then BD == 0
            int cmp =  -BD.CompareTo(other.BD);
            if (cmp != 0) return cmp;

            // BQ == 1 -> first, then BQ == 0
            cmp = -BQ.CompareTo(other.BQ);
            if (cmp != 0) return cmp;

            cmp = -BP.CompareTo(other.BP);
            if (cmp != 0) return cmp;

            cmp = -D.CompareTo(other.D);
            if (cmp != 0) return cmp;

            cmp = -Q.CompareTo(other.Q);
            if (cmp != 0) return cmp;

            cmp = -P.CompareTo(other.P);
            return cmp;
        }
        private int m_frequency;
        private int m_P;
        private int m_D;
        private int m_Q;
        private int m_BP;
        private int m_BD;
        private int m_BQ;
    }
}
