/*
 * Exposes an ArimaSpec through flat properties tagged with TramoSeats parameter keys: integer
 * orders, coefficient value arrays, integer fixed-flag arrays and a mean flag. Each property reads
 * or writes the wrapped Core spec directly. An array setter first sets the matching order to the
 * array length, then fills the coefficient slots in place and creates any missing Parameter
 * objects. Value setters and fixed-flag setters for the same coefficients therefore act on the
 * same Parameter objects. Getters report an empty slot as a default value or as a 0 flag.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    internal class ArimaSpecConverter : SpecConverter<ArimaSpec>
    {
        /// <summary>
        /// Defaults that getters report for coefficient slots holding no Parameter. They are also
        /// passed to the TramoSeats attribute of the matching array property.
        /// </summary>
        private const double DEF_PHI = -0.1;
        private const double DEF_BPHI = -0.1;
        private const double DEF_TH = -0.2;
        private const double DEF_BTH = -0.2;

        internal ArimaSpecConverter(ArimaSpec cmp)
            : base(cmp)
        { }

        /// <summary>
        /// Each attribute pairs a TramoSeats parameter key with a value; for the orders these are
        /// plain integers, such as 0 for P and 1 for D and Q.
        /// </summary>
        [TramoSeats(IParam.P, 0)]
        public int P
        {
            get { return Core.P; }
            set { Core.P = value; }
        }

        [TramoSeats(IParam.D, 1)]
        public int D
        {
            get { return Core.D; }
            set { Core.D = value; }
        }

        [TramoSeats(IParam.Q, 1)]
        public int Q
        {
            get { return Core.Q; }
            set { Core.Q = value; }
        }

        [TramoSeats(IParam.BP, 0)]
        public int BP
        {
            get { return Core.BP; }
            set { Core.BP = value; }
        }

        [TramoSeats(IParam.BD, 1)]
        public int BD
        {
            get { return Core.BD; }
            set { Core.BD = value; }
        }

        [TramoSeats(IParam.BQ, 1)]
        public int BQ
        {
            get { return Core.BQ; }
            set
            {
                // Only BQ is range-checked: 2 or more throws, while 0, 1 and negative values pass
                // through to Core.
                if (value > 1)
                {
                    throw new TramoSeatsException("Invalid BQ");
                }
                Core.BQ = value;
            }
        }

        [TramoSeats(DParams.PHI, DEF_PHI)]
        public double[] PHI
        {
            get
            {
                // A null Phi array gives null. Otherwise there is one entry per slot, so slots
                // [0.3, null, -0.5] read as [0.3, -0.1, -0.5].
                Parameter[] phi = Core.Phi;
                if (phi != null)
                {
                    double[] result = new double[phi.Length];
                    for (int i = 0; i < phi.Length; i++)
                    {
                        if (phi[i] != null)
                        {
                            result[i] = phi[i].Value;
                        }
                        else
                        {
                            result[i] = DEF_PHI;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                // A null array is ignored and leaves the spec unchanged.
                if (value == null)
                {
                    return;
                }
                // The order is reassigned only when it differs, so an array of the same length
                // keeps the existing slots. The loop then requires Core.Phi to have at least
                // value.Length entries.
                if (Core.P != value.Length)
                {
                    Core.P = value.Length;
                }
                Parameter[] phi = Core.Phi;
                for (int i = 0; i < value.Length; i++)
                {
                    // New slots start as Initial parameters. Existing slots keep their type and
                    // only take the new value, so a Fixed flag set earlier through JPR survives.
                    if (phi[i] == null)
                    {
                        phi[i] = new Parameter(value[i], ParameterType.Initial);
                    }
                    else
                    {
                        phi[i].Value = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Follows the PHI pattern on Core.Theta: Core.Q follows the array length, and DEF_TH
        /// stands in for empty slots.
        /// </summary>
        [TramoSeats(DParams.TH, DEF_TH)]
        public double[] TH
        {
            get
            {
                Parameter[] th = Core.Theta;
                if (th != null)
                {
                    double[] result = new double[th.Length];
                    for (int i = 0; i < th.Length; i++)
                    {
                        if (th[i] != null)
                        {
                            result[i] = th[i].Value;
                        }
                        else
                        {
                            result[i] = DEF_TH;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.Q != value.Length)
                {
                    Core.Q = value.Length;
                }
                Parameter[] th = Core.Theta;
                for (int i = 0; i < value.Length; i++)
                {
                    if (th[i] == null)
                    {
                        th[i] = new Parameter(value[i], ParameterType.Initial);
                    }
                    else
                    {
                        th[i].Value = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Follows the PHI pattern on Core.BPhi: the array length becomes Core.BP, and DEF_BPHI
        /// stands in for empty slots.
        /// </summary>
        [TramoSeats(DParams.BPHI, DEF_BPHI)]
        public double[] BPHI
        {
            get
            {
                Parameter[] phi = Core.BPhi;
                if (phi != null)
                {
                    double[] result = new double[phi.Length];
                    for (int i = 0; i < phi.Length; i++)
                    {
                        if (phi[i] != null)
                        {
                            result[i] = phi[i].Value;
                        }
                        else
                        {
                            result[i] = DEF_BPHI;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.BP != value.Length)
                {
                    Core.BP = value.Length;
                }
                Parameter[] phi = Core.BPhi;
                for (int i = 0; i < value.Length; i++)
                {
                    if (phi[i] == null)
                    {
                        phi[i] = new Parameter(value[i], ParameterType.Initial);
                    }
                    else
                    {
                        phi[i].Value = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Follows the PHI pattern on Core.BTheta; the array length is written to Core.BQ directly,
        /// and DEF_BTH stands in for empty slots.
        /// </summary>
        [TramoSeats(DParams.BTH, DEF_BTH)]
        public double[] BTH
        {
            get
            {
                Parameter[] th = Core.BTheta;
                if (th != null)
                {
                    double[] result = new double[th.Length];
                    for (int i = 0; i < th.Length; i++)
                    {
                        if (th[i] != null)
                        {
                            result[i] = th[i].Value;
                        }
                        else
                        {
                            result[i] = DEF_BTH;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.BQ != value.Length)
                {
                    Core.BQ = value.Length;
                }
                Parameter[] th = Core.BTheta;
                for (int i = 0; i < value.Length; i++)
                {
                    if (th[i] == null)
                    {
                        th[i] = new Parameter(value[i], ParameterType.Initial);
                    }
                    else
                    {
                        th[i].Value = value[i];
                    }
                }
            }
        }


        /// <summary>
        /// Reports 1 for each Phi slot holding a Fixed Parameter and 0 for empty or other slots, so
        /// [Fixed, null, Initial] gives [1, 0, 0].
        /// </summary>
        [TramoSeats(IParams.JPR, 0)]
        public int[] JPR
        {
            get
            {
                Parameter[] phi = Core.Phi;
                if (phi != null)
                {
                    int[] result = new int[phi.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (phi[i] != null && phi[i].Type == ParameterType.Fixed)
                        {
                            result[i] = 1;
                        }
                        else
                        {
                            result[i] = 0;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                // As in the PHI setter, a flag array of a different length changes P before the
                // flags are applied.
                if (Core.P != value.Length)
                {
                    Core.P = value.Length;
                }
                Parameter[] phi = Core.Phi;
                for (int i = 0; i < value.Length; i++)
                {
                    // Only nonzero flags act: they create an empty Parameter if the slot is empty
                    // and mark it Fixed. Zero flags leave the slot as it is, including an existing
                    // Fixed type, so this setter cannot clear a flag.
                    if (value[i] != 0)
                    {
                        if (phi[i] == null)
                        {
                            phi[i] = new Parameter();
                        }
                        phi[i].Type = ParameterType.Fixed;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed flags for Core.BPhi, following the same rules as JPR, with Core.BP following the
        /// array length.
        /// </summary>
        [TramoSeats(IParams.JPS, 0)]
        public int[] JPS
        {
            get
            {
                Parameter[] phi = Core.BPhi;
                if (phi != null)
                {
                    int[] result = new int[phi.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (phi[i] != null && phi[i].Type == ParameterType.Fixed)
                        {
                            result[i] = 1;
                        }
                        else
                        {
                            result[i] = 0;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.BP != value.Length)
                {
                    Core.BP = value.Length;
                }
                Parameter[] phi = Core.BPhi;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != 0)
                    {
                        if (phi[i] == null)
                        {
                            phi[i] = new Parameter();
                        }
                        phi[i].Type = ParameterType.Fixed;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed flags for Core.Theta, following the same rules as JPR, with Core.Q following the
        /// array length.
        /// </summary>
        [TramoSeats(IParams.JQR, 0)]
        public int[] JQR
        {
            get
            {
                Parameter[] th = Core.Theta;
                if (th != null)
                {
                    int[] result = new int[th.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (th[i] != null && th[i].Type == ParameterType.Fixed)
                        {
                            result[i] = 1;
                        }
                        else
                        {
                            result[i] = 0;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.Q != value.Length)
                {
                    Core.Q = value.Length;
                }
                Parameter[] th = Core.Theta;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != 0)
                    {
                        if (th[i] == null)
                        {
                            th[i] = new Parameter();
                        }
                        th[i].Type = ParameterType.Fixed;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed flags for Core.BTheta, following the same rules as JPR; the array length goes into
        /// Core.BQ.
        /// </summary>
        [TramoSeats(IParams.JQS, 0)]
        public int[] JQS
        {
            get
            {
                Parameter[] th = Core.BTheta;
                if (th != null)
                {
                    int[] result = new int[th.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        if (th[i] != null && th[i].Type == ParameterType.Fixed)
                        {
                            result[i] = 1;
                        }
                        else
                        {
                            result[i] = 0;
                        }
                    }
                    return result;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (Core.BQ != value.Length)
                {
                    Core.BQ = value.Length;
                }
                Parameter[] th = Core.BTheta;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != 0)
                    {
                        if (th[i] == null)
                        {
                            th[i] = new Parameter();
                        }
                        th[i].Type = ParameterType.Fixed;
                    }
                }
            }
        }

        /// <summary>
        /// Maps MeanCorrection to 1 or 0. On write, only 0 turns it off; any other value, including
        /// negative ones, turns it on.
        /// </summary>
        [TramoSeats(IParam.IMEAN, 1)]
        public int Mean
        {
            get
            {
                if (Core.MeanCorrection)
                {
                    return 1;
                }
                return 0;
            }
            set
            {
                if (value == 0)
                {
                    Core.MeanCorrection = false;
                }
                else
                {
                    Core.MeanCorrection = true;
                }
            }
        }
    }
}
