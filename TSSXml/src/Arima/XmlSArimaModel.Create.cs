/*
 * Turns the XML form of a seasonal ARIMA model into an SArimaModel. The four coefficient lists are
 * parsed first, their lengths set the orders in the specification, and the model built from that
 * specification then receives each coefficient, so the orders must be filled in before the model
 * is constructed.
 */
using System.Collections.Generic;
using CylaTec.SArima;

namespace TSSXml.Arima
{
    public partial class XmlSArimaModel
    {
        /// <summary>
        /// The orders are the numbers of coefficients read for each polynomial; an unreadable list
        /// counts as empty. The innovation variance is not stored and stays at its default.
        /// </summary>
        public SArimaModel Create()
        {
            List<double> lphi = new List<double>(), ltheta = new List<double>(), lbphi = new List<double>(), lbtheta = new List<double>();
            // Clearing after a failed read drops any values Read may already have added, so a
            // partly readable list gives order 0.
            if (phi != null && !XmlFormatter.Read(lphi, phi))
                lphi.Clear();
            if (theta != null && !XmlFormatter.Read(ltheta, theta))
                ltheta.Clear();
            if (bphi != null && !XmlFormatter.Read(lbphi, bphi))
                lbphi.Clear();
            if (btheta != null && !XmlFormatter.Read(lbtheta, btheta))
                lbtheta.Clear();

            // The periodicity s and the differencing orders d and bd come straight from the XML,
            // unlike the AR and MA orders.
            SArimaSpecification spec = new SArimaSpecification(s);
            spec.P = lphi.Count;
            spec.D = d;
            spec.Q = ltheta.Count;
            spec.BP = lbphi.Count;
            spec.BD = bd;
            spec.BQ = lbtheta.Count;

            SArimaModel model = new SArimaModel(spec);
            // Lags are 1-based: a phi list read as [0.5, -0.2] gives P = 2, SetPhi(1, 0.5) and
            // SetPhi(2, -0.2).
            for (int i = 0; i < lphi.Count; ++i)
                model.SetPhi(i + 1, lphi[i]);
            for (int i = 0; i < ltheta.Count; ++i)
                model.SetTheta(i + 1, ltheta[i]);
            for (int i = 0; i < lbphi.Count; ++i)
                model.SetBPhi(i + 1, lbphi[i]);
            for (int i = 0; i < lbtheta.Count; ++i)
                model.SetBTheta(i + 1, lbtheta[i]);
            return model;
        }
    }
}
