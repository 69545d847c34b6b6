/*
 * Runs the Seats stage on the output of a regression model with seasonal ARIMA noise. The
 * linearized series is logged when the model is in logs, and the mean-correction choice is settled
 * by initseats and, when needed, by checkmean. Seats then decomposes the series, the chosen
 * estimator fills the components, and a final estimation step receives the bias-correction
 * setting. A null result means Seats found no valid decomposition.
 */
using System;

using CylaTec.TimeSeries.SimpleTS.Data ;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.UCArima ;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl {
    public class TramoSeats {

      public TramoSeats () {}

      public TramoSeatsDecomposition Decompose(RegressionModel<SArimaStochasticComponent> estimation, SeatsSpecification spec) {
        TramoSeatsModel model        = new TramoSeatsModel(estimation) ;
        TSData          linearizedts = model.LinearizedSeries ;

        if ( model.IsLog ) {
          linearizedts.Values.Log();
        }

        Seats seats = new Seats();

        // checkmean runs only when the model's MeanCorrection is exactly zero, since any nonzero
        // value forces mean correction on.
        if ( !initseats (model, seats) ) {
          checkmean (model, seats) ;
        }

        UCModel ucm = seats.Decompose (linearizedts, model.Arima, spec);

        if ( ucm == null ) {
          return null;
        }

        TramoSeatsDecomposition result = new TramoSeatsDecomposition (model, ucm, seats.MeanCorrection) ;
        result.Components.AddSeries (linearizedts, ComponentType.Series, ComponentInformation.Value);

        if ( spec.Method == ComponentsEstimationMethod.Kalman ) {
          KalmanEstimation kalman = new KalmanEstimation() ;
          kalman.Estimate (result.Components, result.UCModel, result.IsMeanCorrected) ;
        } else {
          WKEstimation wk = new WKEstimation() ;
          wk.Estimate (result.Components, result.UCModel, result.IsMeanCorrected) ;
        }

        // final estimation
        result.DoFinalEstimation (spec.BiasCorrection);

        return result ;
      }

      private bool initseats (TramoSeatsModel model, Seats seats) {
        seats.MeanCorrection   = !(model.Mean == null) ;
        seats.LogTransformation = model.IsLog ;

        if ( model.MeanCorrection != 0.0 ) {
          seats.MeanCorrection = true ;
          return true ;
        } else {
          return false ;
        }
      }

      private void checkmean (TramoSeatsModel model, Seats seats) {
        // Without an estimated mean there is nothing to test, so the flag set by initseats, which
        // is already false in this case, stays as it is.
        Eco.Regression.CoefficientEstimation mean = model.Mean ;

        if ( mean == null ) {
          return ;
        }

        TSData     ts    = model.LinearizedSeries ;
        int        cycle = ts.Domain.Frequency ;
        double[]   yd = ts.Values.InternalStorage() ;
        double     tstat = Math.Abs (mean.TStat) ;
        
        double qlb    = 0.0 ;
        double resqlb = 0.0 ;
        double[]   res   = model.Residuals ; 
       
	      // withmean
        Stats.LjungBoxTest lb = new Stats.LjungBoxTest() { K = BaseTramoRoutine.CalcLBLength(cycle), WhiteNoise = new Stats.WhiteNoiseStatistics(res) } ;
        if ( lb.IsValid ) {
          qlb = lb.Value ;
        }

        // mle
        Arima.Estimation.FastArimaML ml = new Arima.Estimation.FastArimaML();
        ml.MeanCorrection = true ;
        ml.Model          = model.Arima ;
          
        double resqlb1 = 0.0 ;
        // If this fit fails, resqlb1 stays 0, the test below cannot pass, and the mean is kept.
        if (ml.Process (yd)) {
          double[] resml = ml.Residuals ;
          Stats.LjungBoxTest lb1 = new Stats.LjungBoxTest() { K = BaseTramoRoutine.CalcLBLength(cycle), WhiteNoise = new Stats.WhiteNoiseStatistics(resml) } ;
          if ( lb1.IsValid ) {
            resqlb1 = lb1.Value ;
          }
        }
	      // withoutmean
	      bool jtest = true ;
        // The mean is dropped only when all of these hold: refitting with a mean gives a Ljung-Box
        // value over 1.5 times the model's and over 50, the mean's t-statistic is below 1.9, and a
        // fit without the mean does not also give such a value. Example: qlb 30, resqlb1 60 and t
        // 1.2 enter this branch, and a value of 40 without the mean leaves jtest false and mean
        // correction off.
        if ( resqlb1 > 1.5 * qlb && resqlb1 > 50.0 && tstat < 1.9 ) {
          jtest = false ;
          ml.MeanCorrection = false ;
          if (ml.Process (yd)) {
            double[] resml = ml.Residuals ; 
            Stats.LjungBoxTest lb2 = new Stats.LjungBoxTest() { K = BaseTramoRoutine.CalcLBLength(cycle), WhiteNoise = new Stats.WhiteNoiseStatistics(resml) } ;
            if ( lb2.IsValid ) {
              resqlb = lb2.Value ;
            }
		        if (resqlb > 1.5*qlb && resqlb > 50.0) 
              jtest = true ;
          }
	      } 
	  
	      if (!jtest)  {
		      seats.MeanCorrection = false;
        }
      }
    }
}
