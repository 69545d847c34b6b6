/*
 * Wraps a library ARIMA model (m_instance) and a display name for COM callers, exposing its AR,
 * differencing and MA polynomials and its innovation variance through IArimaModel. Values coming
 * from callers as IArimaModel are turned into library models by Create, which converts each
 * non-null polynomial and promotes it to a backward filter. Plus, Minus and Clone return new
 * wrappers around the result. Set and DoCanonical replace the held model, and the
 * InnovationVariance setter changes it in place. The name lives only in this wrapper and is never
 * passed to the library model.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using CylaTec.Arima;
using CylaTec.UCArima;
using CylaTec.TimeSeries.SimpleTS.Data;
using static CylaTec.Arima.Spectrum;
using CylaTec.Maths.LinearFilters;
using CylaTec.SArima;
using CylaTec.TimeSeries.SimpleTS.Regression;


namespace TSSCom
{
    /// <summary>
    /// Implements IArimaModel
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IArimaModel))]
    public class ArimaModel : IArimaModel
    {
        /// <summary>
        /// Reads AR, D, MA and the variance through the interface, so any IArimaModel
        /// implementation can be converted, not only this class. A null polynomial leaves its
        /// filter null, and the library constructor receives null for that part. The model must not
        /// be null, since its properties are read before any check.
        /// </summary>
        internal static CylaTec.Arima.ArimaModel Create(IArimaModel model) 
        {

            IPolynomial pa = model.AR;
            IPolynomial pd = model.D;
            IPolynomial pm = model.MA;
            double v = model.InnovationVariance;
            BFilter ar=null;
            BFilter d=null;
            BFilter ma=null;
            if (pa != null)
                ar = BFilter.Promote(Polynomial.Convert(pa));
            if (pd != null)
                d = BFilter.Promote (Polynomial.Convert (pd));
            if (pm != null)
                ma = BFilter.Promote(Polynomial.Convert(pm));
            return new CylaTec.Arima.ArimaModel(ar, d, ma, v);
        }
        /// <summary>
        /// The wrapped library model that every getter reads.
        /// </summary>
        CylaTec.Arima.ArimaModel m_instance;
        /// <summary>
        /// Starts empty; the constructors and Clone that take no name leave it empty.
        /// </summary>
        string m_name = "";
        public ArimaModel()
        {
            m_instance = new CylaTec.Arima.ArimaModel();
        }
        /// <summary>
        /// Stores the reference as given, so this wrapper and the caller share the same library
        /// object, and the InnovationVariance setter changes it for both.
        /// </summary>
        public ArimaModel(CylaTec.Arima.ArimaModel model)
        {
            m_instance = model;
        }
        public ArimaModel(CylaTec.Arima.ArimaModel model, string name)
        {
            m_instance = model;
            m_name = name;
        }
        #region IArimaModel Members

        /// <summary>
        /// Returns only the stationary part of the autoregressive side; the non-stationary part is
        /// exposed separately as D.
        /// </summary>
        IPolynomial IArimaModel.AR
        {
            get {
                return  new Polynomial(m_instance.StationaryAR.Coefficients) ;
                
            }
        }

        IPolynomial IArimaModel.D
        {
            get { return new Polynomial(m_instance.NonStationaryAR.Coefficients); }
        }

        IPolynomial IArimaModel.MA
        {
            get { return new Polynomial(m_instance.MA.Coefficients); }
        }
        /// <summary>
        /// The ref arrays are only read. Each non-null array is promoted to a filter, and a null
        /// array yields a null filter. The whole model is rebuilt, so the previous polynomials and
        /// variance are dropped, while the name is kept.
        /// </summary>
        void IArimaModel.Set(ref double[] ar, ref double[] d, ref double[] ma, double var)
        {
            BFilter oar = null, od=null, oma=null;
            if (ar != null)
                oar = BFilter.Promote(ar);
            if (d != null)
                od = BFilter.Promote(d);
            if (ma != null)
                oma = BFilter.Promote(ma);
            m_instance = new CylaTec.Arima.ArimaModel(oar, od, oma, var);
        }
        double IArimaModel.InnovationVariance
        {
            get
            {
                return m_instance.InnovationVariance ;
            }
            // Changes the held model in place, unlike Set, which builds a new one.
            set
            {
                m_instance.SetInnovationVariance(value);
            }
        }

        /// <summary>
        /// Converts the argument with Create, then applies the library + operator. The returned
        /// wrapper has an empty name.
        /// </summary>
        IArimaModel IArimaModel.Plus(IArimaModel model)
        {
            CylaTec.Arima.ArimaModel m = Create(model);
            return new ArimaModel(m_instance + m);
        }
        IArimaModel IArimaModel.Minus(IArimaModel model)
        {
            CylaTec.Arima.ArimaModel m = Create(model);
            return new ArimaModel(m_instance - m);
        }

        /// <summary>
        /// Scalar overloads use the library operators that take a double.
        /// </summary>
        IArimaModel IArimaModel.Plus(double var)
        {
            return new ArimaModel(m_instance + var);
        }
        IArimaModel IArimaModel.Minus(double var)
        {
            return new ArimaModel(m_instance - var);
        }

        /// <summary>
        /// Minimizes the model's spectrum, subtracts that minimum from the model, stores the result
        /// and returns the minimum. For example, a minimum of 0.2 leaves m_instance - 0.2 held and
        /// returns 0.2. The minimum must be found on the old model before it is replaced.
        /// </summary>
        double IArimaModel.DoCanonical()
        {
            Minimizer m = new Minimizer();
            m.Minimize(m_instance.Spectrum);
            m_instance = m_instance - m.Minimum;
            return m.Minimum;
        }
        /// <summary>
        /// Copies the library model through its copy constructor; the name is not carried over, so
        /// the clone's name is empty.
        /// </summary>
        IArimaModel IArimaModel.Clone()
        {
            return new ArimaModel(new CylaTec.Arima.ArimaModel(m_instance));
        }
        #endregion

    

        #region IArimaModel Members

        string IArimaModel.Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        #endregion

        #region IArimaModel Members


        /// <summary>
        /// Returns this same object, not a copy.
        /// </summary>
        IArimaModel IArimaModel.Convert()
        {
            return this;
        }

     
        #endregion
        public override string ToString()
        {
            return m_instance.ToString();
        }
    }
}
