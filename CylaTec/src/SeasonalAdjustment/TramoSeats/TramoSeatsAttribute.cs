/*
 * Tags properties of a TRAMO-SEATS settings object with a numeric parameter code and a default
 * value. BuildSpec and GetProperties use reflection over the object's public properties to collect
 * the values that differ from those defaults. BuildSpec adds them to a Spec, while GetProperties
 * copies them into a dictionary keyed by the code's name. The code is stored as a plain int
 * whichever of the four enums built the attribute. The property value's runtime type (int, double,
 * int[] or double[]), not the constructor used, decides which enum the code is cast back to, so
 * the two must agree.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    /// <summary>
    /// At most one such attribute per property, and it is not picked up on overriding properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    internal class TramoSeatsAttribute : Attribute
    {
        int m_code;
        /// <summary>
        /// Kept as a double even for the integer overloads; int values compared against it are
        /// promoted exactly.
        /// </summary>
        double m_def;

        internal TramoSeatsAttribute(IParam iparam, int DefaultValue)
        {
            m_code = (int)iparam;

            m_def = DefaultValue;
        }
        
        internal TramoSeatsAttribute(DParam dparam, double DefaultValue)
        {
            m_code = (int)dparam;

            m_def = DefaultValue;
        }
        
        internal TramoSeatsAttribute(IParams iparams, int DefaultValue)
        {
            m_code = (int)iparams;

            m_def = DefaultValue;
        }
        internal TramoSeatsAttribute(DParams dparams, double DefaultValue)
        {
            m_code = (int)dparams;

            m_def = DefaultValue;
        }

        internal int Code
        {
            get
            {
                return m_code;
            }
        }

        internal double Default
        {
            get
            {
                return m_def;
            }
        }

        /// <summary>
        /// Null property values are skipped, and scalars are added only when they differ from the
        /// default. An array is added whole as soon as one element differs from the single default.
        /// For example, {0, 0, 1} with default 0 adds all three elements, while an empty array adds
        /// nothing.
        /// </summary>
        internal static void BuildSpec(object source, Spec spec)
        {
            Type sourceType = source.GetType();
            PropertyInfo[] props = sourceType.GetProperties();
            if (props == null)
            {
                return;
            }
            for (int i = 0; i < props.Length; i++)
            {
                // Passing false ignores attributes declared on base-class members.
                object[] attrs = props[i].GetCustomAttributes(false);
                if (attrs != null)
                {
                    for (int j = 0; j < attrs.Length; j++)
                    {
                        TramoSeatsAttribute attr = attrs[j] as TramoSeatsAttribute;
                        if (attr != null)
                        {
                            object val = props[i].GetValue(source, null);
                            if (val != null)
                            {
                                if (val is int)
                                {
                                    int ival = (int)val;
                                    if (ival != attr.Default)
                                    {
                                        spec.Add((IParam)attr.Code, ival);
                                    }
                                }
                                else if (val is double)
                                {
                                    double ival = (double)val;
                                    if (ival != attr.Default)
                                    {
                                        spec.Add((DParam)attr.Code, ival);
                                    }
                                }
                                else if (val is int[])
                                {
                                    int[] vals = (int[])val;
                                    bool allIsDefault = true;
                                    for (int k = 0; k < vals.Length; k++)
                                    {
                                        if (vals[k] != attr.Default)
                                        {
                                            allIsDefault = false;
                                            break;
                                        }
                                    }
                                    if (!allIsDefault)
                                    {
                                        spec.Add((IParams)attr.Code, vals);
                                    }
                                }
                                else if (val is double[])
                                {
                                    double[] vals = (double[])val;
                                    bool allIsDefault = true;
                                    for (int k = 0; k < vals.Length; k++)
                                    {
                                        if (vals[k] != attr.Default)
                                        {
                                            allIsDefault = false;
                                            break;
                                        }
                                    }
                                    if (!allIsDefault)
                                    {
                                        spec.Add((DParams)attr.Code, vals);
                                    }
                                }
                                else
                                {
                                    // A tagged property of any other type, e.g. bool or string,
                                    // aborts the build with this exception; entries already added
                                    // to spec stay there.
                                    throw new TramoSeatsException("Unexpected code type");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of entries this call added, not the size of the dictionary. With all
        /// set, every value is listed, defaults included. Dictionary.Add throws on a key already
        /// present, whether from an earlier call or from two properties sharing a code.
        /// </summary>
        internal static int GetProperties(object source, Dictionary<string, double> props, bool all)
        {
            Type sourceType = source.GetType();
            PropertyInfo[] infos = sourceType.GetProperties();
            if (infos == null)
            {
                return 0;
            }
            int cnt = 0;
            for (int i = 0; i < infos.Length; i++)
            {
                object[] attrs = infos[i].GetCustomAttributes(false);
                if (attrs != null)
                {
                    for (int j = 0; j < attrs.Length; j++)
                    {
                        TramoSeatsAttribute attr = attrs[j] as TramoSeatsAttribute;
                        if (attr != null)
                        {
                            object val = infos[i].GetValue(source, null);
                            if (val != null)
                            {
                                // Scalar keys are the enum member name from ToString.
                                if (val is int)
                                {
                                    int ival = (int)val;
                                    if (all || ival != attr.Default)
                                    {
                                        IParam code = (IParam)attr.Code;
                                        props.Add(code.ToString(), ival);
                                        ++cnt;
                                    }
                                }
                                else if (val is double)
                                {
                                    double ival = (double)val;
                                    if (all || ival != attr.Default)
                                    {
                                        DParam code = (DParam)attr.Code;
                                        props.Add(code.ToString(), ival);
                                        ++cnt;
                                    }
                                }
                                else if (val is int[])
                                {
                                    int[] vals = (int[])val;
                                    IParams codes = (IParams)attr.Code;
                                    // Unlike BuildSpec, array elements are tested and listed one
                                    // by one. For example, values {0, 2} with default 0 and all
                                    // false add only the key for index 2, with cnt becoming 1.
                                    for (int k = 0; k < vals.Length; k++)
                                    {
                                        if (all || vals[k] != attr.Default)
                                        {
                                            StringBuilder buf = new StringBuilder();
                                            // Keys take the form code name, then the 1-based
                                            // position in parentheses, so the first element is
                                            // (1).
                                            buf.Append(codes).Append('(').Append(k + 1).Append(')');
                                            props.Add(buf.ToString(), vals[k]);
                                            ++cnt;
                                        }
                                    }
                                }
                                else if (val is double[])
                                {
                                    double[] vals = (double[])val;
                                    DParams codes = (DParams)attr.Code;
                                    for (int k = 0; k < vals.Length; k++)
                                    {
                                        if (all || vals[k] != attr.Default)
                                        {
                                            StringBuilder buf = new StringBuilder();
                                            buf.Append(codes).Append('(').Append(k + 1).Append(')');
                                            props.Add(buf.ToString(), vals[k]);
                                            ++cnt;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same failure rule as in BuildSpec; entries already added to
                                    // props remain.
                                    throw new TramoSeatsException("Unexpected code type");
                                }
                            }
                        }
                    }
                }
            }
            return cnt;
        }
    }
}
