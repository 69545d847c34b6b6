/*
 * Wraps a library seasonal ARIMA model for COM callers. The model is described by a specification
 * with regular orders P, D, Q, seasonal orders BP, BD, BQ and a frequency S. Both Set overloads
 * build a fresh library model from a new specification, discarding earlier coefficients. The
 * SetPhi, SetTheta, SetBPhi and SetBTheta methods then change single lags of the held model in
 * place. Convert turns it into the general ArimaModel wrapper, and the name is kept only in this
 * wrapper.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using CylaTec.SArima;

namespace TSSCom
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISArimaModel))]
    public class SArimaModel : ISArimaModel
    {
        CylaTec.SArima.SArimaModel m_instance;
        /// <summary>
        /// Internal, so other classes in this assembly can read and write it directly; it defaults
        /// to empty.
        /// </summary>
        internal string m_name = "";
        public SArimaModel()
        {
            m_instance = new CylaTec.SArima.SArimaModel();
        }
        /// <summary>
        /// Keeps the given reference, so lag setters change the caller's object too.
        /// </summary>
        public SArimaModel(CylaTec.SArima.SArimaModel model)
        {
            m_instance = model;
        }

        #region ISArimaModel Members


        string ISArimaModel.Name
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

        /// <summary>
        /// Casts the held model to the library IArimaModel and copy-constructs a general ARIMA
        /// model from it. The name is not passed on, so the result's name is empty.
        /// </summary>
        IArimaModel ISArimaModel.Convert()
        {
            return new ArimaModel(new CylaTec.Arima.ArimaModel((CylaTec.Arima.IArimaModel)m_instance));
        }

        int ISArimaModel.S
        {
            get { return m_instance.Specification.Frequency; }
        }

        int ISArimaModel.P
        {
            get { return m_instance.Specification.P; }
        }

        int ISArimaModel.D
        {
            get { return m_instance.Specification.D; }
        }

        int ISArimaModel.Q
        {
            get { return m_instance.Specification.Q; }
        }

        int ISArimaModel.BP
        {
            get { return m_instance.Specification.BP; }
        }

        int ISArimaModel.BD
        {
            get { return m_instance.Specification.BD; }
        }

        int ISArimaModel.BQ
        {
            get { return m_instance.Specification.BQ; }
        }

        /// <summary>
        /// Uses frequency 1, which means no seasonality. BP, BD and BQ keep whatever defaults
        /// SArimaSpecification gives.
        /// </summary>
        void ISArimaModel.Set(int p, int d, int q)
        {
            SArimaSpecification spec = new SArimaSpecification(1);
            spec.P = p;
            spec.D = d;
            spec.Q = q;
            m_instance = new CylaTec.SArima.SArimaModel(spec);
        }

        /// <summary>
        /// The frequency s is fixed when the specification is created and the orders are assigned
        /// afterwards; s would be 12 for monthly data, for example.
        /// </summary>
        void ISArimaModel.Set(int p, int d, int q, int s, int bp, int bd, int bq)
        {
            SArimaSpecification spec = new SArimaSpecification(s);
            spec.P = p;
            spec.D = d;
            spec.Q = q;
            spec.BP = bp;
            spec.BD = bd;
            spec.BQ = bq;
            m_instance = new CylaTec.SArima.SArimaModel(spec);
        }

        /// <summary>
        /// Regular AR coefficients as the library returns them; SetPhi changes one lag.
        /// </summary>
        double[] ISArimaModel.Phi
        {
            get { return m_instance.RegularAR.Coefficients; }
        }

        double[] ISArimaModel.Theta
        {
            get { return m_instance.RegularMA.Coefficients; }
        }

        /// <summary>
        /// Changes the held model in place; the lag numbering follows the library.
        /// </summary>
        void ISArimaModel.SetPhi(int lag, double phi)
        {
            m_instance.SetPhi(lag, phi);
        }

        void ISArimaModel.SetTheta(int lag, double theta)
        {
            m_instance.SetTheta(lag, theta);
        }

        /// <summary>
        /// Seasonal counterparts of Phi and Theta, with the matching SetBPhi and SetBTheta.
        /// </summary>
        double[] ISArimaModel.BPhi
        {
            get { return m_instance.SeasonalAR.Coefficients; }
        }

        double[] ISArimaModel.BTheta
        {
            get { return m_instance.SeasonalMA.Coefficients; }
        }

        void ISArimaModel.SetBPhi(int lag, double bphi)
        {
            m_instance.SetBPhi(lag, bphi);
        }

        void ISArimaModel.SetBTheta(int lag, double btheta)
        {
            m_instance.SetBTheta(lag, btheta);
        }

        /// <summary>
        /// Copy-constructs the library model; the name is not copied and stays empty.
        /// </summary>
        ISArimaModel ISArimaModel.Clone()
        {
            return new SArimaModel(new CylaTec.SArima.SArimaModel(m_instance));
        }
        #endregion
        public override string ToString()
        {
            return m_instance.ToString();
        }
    }
}
