/*
 * Collects ARIMA estimation output that arrives as raw buffers tagged by an X12Code. A PDIMDL call
 * on the integer overload stores the model layout as triples in idx. A later PDARMA call on the
 * double overload sizes the coefficient arrays from those triples through allocArima and fills
 * them in the same triple order, so PDIMDL must arrive first. PDMEAN sets the mean on its own, and
 * both overloads return false for codes they do not handle.
 */
using System;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using log4net;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    class Arima
    {
        internal Int32 d;
        internal Int32 bd;
        internal Coeff[] phi;
        internal Coeff[] bphi;
        internal Coeff[] th;
        internal Coeff[] bth;
        internal Coeff mean;
        private Int32[] idx;
        /// <summary>
        /// Counts the entries of whichever coefficient arrays exist; mean and the orders d and bd
        /// are not included.
        /// </summary>
        internal Int32 ParametersCount
        {
            get
            {
                Int32 count = 0;
                if(phi != null)
                {
                    count += phi.Length;
                }
                if(th != null)
                {
                    count += th.Length;
                }
                if(bphi != null)
                {
                    count += bphi.Length;
                }
                if(bth != null)
                {
                    count += bth.Length;
                }
                return count;
            }
        }
        internal unsafe Boolean rentry(Double* buffer, Int32 size, X12Code code)
        {
            switch(code)
            {
                case X12Code.PDMEAN:
                    {
                        // buffer[0] holds the value and buffer[1] its standard error.
                        mean.val = *buffer;
                        mean.se = *(buffer+1);
                        return true;
                    }
                case X12Code.PDARMA:
                    {
                        // Runs on every PDARMA call, so arrays from an earlier call are replaced
                        // by fresh ones.
                        allocArima();
                        // Doubles come in groups of three starting at buffer[1], with buffer[0]
                        // skipped: value, standard error and t-stat. i and len both step by 3, so
                        // group k pairs with triple k; for size 7 the groups start at 1 and 4.
                        for(Int32 i=0, len=1; len < size; len += 3, i += 3)
                        {
                            Int32 tp = idx[i];
                            // This local shadows the field d. Here it only picks between the
                            // regular arrays (value 1) and the b-prefixed arrays (any other
                            // value).
                            Int32 d = idx[i + 1];
                            // Positions in idx are 1-based, hence the minus one.
                            Int32 ar = idx[i + 2] - 1;
                            Coeff[] c = null;
                            if(d == 1)
                            {
                                switch(tp)
                                {
                                    case 1:
                                        c = phi;
                                        break;
                                    case 2:
                                        c = th;
                                        break;
                                }
                            }
                            else
                            {
                                switch(tp)
                                {
                                    case 1:
                                        c = bphi;
                                        break;
                                    case 2:
                                        c = bth;
                                        break;
                                }
                            }
                            // Type 3 triples and unknown types match no array, so their numbers
                            // are dropped.
                            if(c != null && ar < c.Length)
                            {
                                // Value and t-stat are stored with their sign flipped; the
                                // standard error keeps its sign.
                                c[ar].val = -buffer[len];
                                c[ar].se = buffer[len + 1];
                                c[ar].tstat = -buffer[len + 2];
                            }
                        }
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Each array is sized to the largest position seen for its type and set, so positions 1..n
        /// fit. Type 3 raises d or bd to the largest value seen, and those fields never shrink. For
        /// example, triples (1,1,2), (1,12,1) and (2,1,1) give phi a length of 2, bphi 1 and th 1.
        /// </summary>
        private void allocArima()
        {
            if(idx==null)
            {
                return;
            }
            Int32 iphi = 0, ith = 0;
            Int32 biphi = 0, bith = 0;
            for(Int32 i=0; i<idx.Length; i += 3)
            {
                Int32 tp = idx[i];
                Int32 d = idx[i + 1];
                Int32 ar = idx[i + 2];
                if(d == 1)
                {
                    switch(tp)
                    {
                        case 1:
                            if(ar > iphi)
                            {
                                iphi = ar;
                            }
                            break;
                        case 2:
                            if(ar > ith) 
                            {
                                ith = ar;
                            }
                            break;
                        case 3:
                            if(ar > this.d)
                            {
                                this.d = ar;
                            }
                            break;
                    }
                }
                else
                {
                    switch(tp)
                    {
                        case 1:
                            if(ar > biphi)
                            {
                                biphi = ar;
                            }
                            break;
                        case 2:
                            if(ar > bith)
                            {
                                bith = ar;
                            }
                            break;
                        case 3:
                            if(ar > bd)
                            {
                                bd = ar;
                            }
                            break;
                    }
                }
            }
            // An array with no triples is not allocated and keeps its previous value, initially
            // null.
            if(iphi > 0)
            {
                phi = new Coeff[iphi];
            }
            if(biphi > 0)
            {
                bphi = new Coeff[biphi];
            }
            if(ith > 0)
            {
                th = new Coeff[ith];
            }
            if(bith > 0)
            {
                bth = new Coeff[bith];
            }
        }
        internal unsafe Boolean rentry(Int32* buffer, Int32 size, X12Code code)
        {
            switch(code)
            {
                case X12Code.PDIMDL:
                    {
                        // Fewer than three ints hold no triple; idx is left as it was and the code
                        // still counts as handled.
                        if(size < 3)
                        {
                            return true;
                        }
                        idx = new int[size];
                        for(Int32 i=0; i<size; i += 3)
                        {
                            idx[i] = buffer[i];
                            idx[i + 1] = buffer[i + 1];
                            // Integer division of the third value by the second turns (1, 12, 24)
                            // into (1, 12, 2), meaning position 2 in the set that the second value
                            // selects.
                            idx[i + 2] = buffer[i + 2] / buffer[i + 1];
                        }
                        return true;
                    }
            }
            return false;
        }
    }
}
