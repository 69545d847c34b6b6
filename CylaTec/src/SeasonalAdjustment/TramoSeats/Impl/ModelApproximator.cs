/*
 * Searches for a simpler seasonal ARIMA model near a given one and estimates it on the stored
 * series. approximate is a step machine keyed by m_status: each call runs one step, and steps set
 * m_status to choose the next call's step, so repeated calls walk through simpler specifications.
 * Most steps change the specification and reestimate through reestimatemodel. The E and F steps
 * instead fix coefficients by formula and only score the likelihood in newmodel. Data, mean
 * correction and the ML flag are set first; setting them discards earlier results.
 */
using System;
using CylaTec.Arima.Estimation;
using CylaTec.SArima;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl {
	/// <summary>
	///  Seasonal arima model approximation
	///  Algebraic approximation of ARMA models with difference operators
	/// </summary>
	public class ModelApproximator {
		public ModelApproximator() { }

		public double[] Data {
			get {
				return m_data;
			}
			set {
				// The series is copied, so later changes to the caller's array do not affect
				// estimation; value must not be null.
				m_data = (double[])value.Clone();
				clear();
			}
		}

		public bool MeanCorrection {
			get {
				return m_mean;
			}
			set {
				m_mean = value;
				clear();
			}
		}

		/// <summary>
		/// m_status is not reset by clear, so a second call continues the chain where the previous
		/// one stopped. Returns false when that step's estimation returned null.
		/// </summary>
		public bool Approximate(SArimaModel model) {
			clear();
			m_am = approximate(model);
			return m_am != null;
		}

		/// <summary>
		/// Works only on the seasonal part. The first block handles a seasonal MA(1) without
		/// seasonal differencing. With no seasonal AR, a positive BTheta(1) adds a seasonal
		/// difference and otherwise drops the seasonal MA; with seasonal AR, a negative BPhi(1)
		/// adds the difference. A successful estimate replaces model, so the next block tests the
		/// new coefficients.
		/// </summary>
		public bool ChangeModel(SArimaModel model) {
			clear();
			SArimaSpecification spec = new SArimaSpecification(model.Specification);
			bool reestimate = false;
			if (spec.BD == 0 && spec.BQ == 1) {
				if (spec.BP == 0) {
					if (model.BTheta(1) > 0) {
						spec.BD = 1;
						reestimate = true;
					} else {
						spec.BQ = 0;
						reestimate = true;
					}
				} else {
					if (model.BPhi(1) < 0) {
						spec.BD = 1;
						spec.BQ = 1;
						reestimate = true;
					}
				}
				if (reestimate) {
					m_am = reestimatemodel(spec);
					if (m_am != null) {
						model = m_am;
					}
					reestimate = false;
				}
			}
			// A positive first seasonal AR coefficient triggers a second reestimation; in four of
			// its five paths the seasonal AR term is removed, with the mean flag set to match.
			if (spec.BP > 0 && model.BPhi(1) > 0) {
				reestimate = true;
				if (spec.BD == 1 && spec.BQ == 1) {
					spec.BP = 0;
					m_mean = true;
				} else if (spec.BD == 1 && spec.BQ == 0) {
					spec.BP = 0;
					spec.BQ = 1;
					m_mean = true;
				} else if (spec.BD == 0 && spec.BQ == 1) {
					// Example: BPhi(1) = 0.3 and BTheta(1) = 0.25 gives 0.3 < 0.35, so a seasonal
					// difference is added and the AR and MA terms stay; BPhi(1) = 0.5 drops both
					// instead.
					if (model.BPhi(1) < .1 + model.BTheta(1)) {
						spec.BD = 1;
						spec.BQ = 1;
						m_mean = false;
					} else {
						spec.BP = 0;
						spec.BQ = 0;
					}
				} else {
					spec.BP = 0;
					m_mean = true;
				}
			}
			if (reestimate) {
				m_am = reestimatemodel(spec);
				return true;
			}
			return m_am != null;
		}

		public SArimaModel ApproximatedModel {
			get {
				return m_am;
			}
		}

		public bool IsModelFixed {
			get {
				return m_fixed;
			}
		}

		public RegArimaEstimation<SArimaModel> Gls {
			get {
				return m_gls;
			}
		}

		public bool UseML {
			get {
				return m_ml;
			}
			set {
				m_ml = value;
				clear();
			}
		}

		public double XL {
			get {
				return m_xl;
			}
			set {
				m_xl = value;
			}
		}

		/// <summary>
		/// Drops only the results; m_status, m_mean and m_ml persist, so the step sequence and
		/// flags changed by earlier steps carry over.
		/// </summary>
		private void clear() {
			m_gls = null;
			m_am = null;
			m_fixed = false;
		}

		internal SArimaModel approximate(SArimaModel cur) {
			clear();
			SArimaSpecification spec = new SArimaSpecification(cur.Specification);
			switch (m_status) {
				case 'A':
					return reestimatemodel(app_a(spec, cur.Phi(1)));
				case 'B':
					return reestimatemodel(app_b(spec));
				case 'C':
					return reestimatemodel(app_c(spec));
				case 'D':
					return reestimatemodel(app_d(spec));
				case 'E':
					return app_e(cur);
				case 'F':
					return app_f(cur);
				case 'G':
					return reestimatemodel(app_g(spec));
				case 'H':
					return reestimatemodel(app_h(spec));
				case 'I':
					return reestimatemodel(app_i(spec));
				default:
					return app_z(cur);
			}
		}

		// -------------------- Methods CASE A ----------------------

		private SArimaSpecification app_a(SArimaSpecification spec, double phi) {
			// Sets a regular MA(2). An AR part whose first coefficient is below -0.5 is kept and a
			// regular difference added; otherwise the AR part is removed.
			m_status = 'C';
			spec.Q = 2;
			if (spec.P > 0 && phi < -.5) {
				spec.D = 1;
			} else {
				spec.P = 0;
			}
			return spec;
		}

		// -------------------- Methods CASE B ----------------------

		private SArimaSpecification app_b(SArimaSpecification spec) {
			m_status = 'Z';
			spec.Q = 1;
			return spec;
		}

		// -------------------- Methods CASE C ----------------------

		private SArimaSpecification app_c(SArimaSpecification spec) {
			m_status = 'B';
			spec.Q = Math.Max(spec.Q - 1, 1);
			return spec;
		}

		// -------------------- Methods CASE D ----------------------

		private SArimaSpecification app_d(SArimaSpecification spec) {
			// Two regular differences with MA(1) plus a seasonal difference and seasonal MA(1), no
			// mean, GLS only; P and BP keep their values.
			spec.D = 2;
			spec.Q = 1;
			spec.BD = 1;
			spec.BQ = 1;
			m_mean = false;
			m_ml = false;
			m_status = 'E';
			return spec;
		}

		// -------------------- Methods CASE E ----------------------

		private SArimaModel app_ef(SArimaModel model) {
			// Edits a clone of model rather than model itself, and always switches the mean
			// correction on.
			SArimaModel cur = (SArimaModel)model.Clone();
			SArimaSpecification spec = cur.Specification;
			m_mean = true;
			if (spec.D == 2) {
				// Example of the caps: BTheta(1) is held at or below -0.1, then Theta(1) is capped
				// by a line in BTheta(1). For frequency 12, BTheta(1) = -0.1 gives a bound of -5/9
				// * 0.9 = -0.5; for other frequencies it gives 0.6.
				if (cur.BTheta(1) > -.1) {
					cur.SetBTheta(1, -.1);
				}
				if (spec.Frequency == 12) {
					double d = -5.0 / 9.0 * (cur.BTheta(1) + 1) + 0.0;
					if (cur.Theta(1) > d) {
						cur.SetTheta(1, d);
					}
				} else {
					double d = -3.0 / 11.0 * (cur.BTheta(1) + .1) + .6;
					if (cur.Theta(1) > d) {
						cur.SetTheta(1, d);
					}
				}
			} else {
				// Without two regular differences, BTheta(1) is recomputed from Theta(1) by
				// polyval rather than kept.
				cur.SetBTheta(1, polyval(cur.Theta(1), spec.Frequency, spec.D));
			}
			return cur;
		}

		private SArimaModel app_e(SArimaModel cur) {
			cur = app_ef(cur);
			// Case E zeroes a seasonal MA coefficient above -0.1; newmodel then scores the fixed
			// coefficients without estimating.
			if (cur != null && cur.BTheta(1) > -.1) {
				cur.SetBTheta(1, 0.0);
			}
			cur.AdjustSpecification();
			newmodel(cur);
			return cur;
		}

		// -------------------- Methods CASE F ----------------------

		private SArimaModel app_f(SArimaModel cur) {
			cur = app_ef(cur);
			// Case F zeroes only a positive seasonal MA coefficient.
			if (cur != null && cur.BTheta(1) > 0) {
				cur.SetBTheta(1, 0);
			}
			cur.AdjustSpecification();
			newmodel(cur);
			return cur;
		}

		// -------------------- Methods CASE G ----------------------

		private SArimaSpecification app_g(SArimaSpecification spec) {
			spec.D = 1;
			spec.Q = 1;
			spec.BD = 1;
			spec.BQ = 1;
			m_mean = true;
			m_ml = false;
			m_status = 'F';
			return spec;
		}

		// -------------------- Methods CASE H ----------------------

		private SArimaSpecification app_h(SArimaSpecification spec) {
			spec.D = 1;
			spec.Q = 1;
			spec.BD = 1;
			spec.BQ = 1;
			m_mean = false;
			m_ml = false;
			m_status = 'F';
			return spec;
		}

		// -------------------- Methods CASE I ----------------------

		private SArimaSpecification app_i(SArimaSpecification spec) {
			spec.Q = 1;
			m_mean = false;
			m_ml = false;
			m_status = 'H';
			return spec;
		}

		// -------------------- Methods CASE Z ----------------------

		private SArimaModel app_z(SArimaModel cur) {
			SArimaSpecification arima = cur.Specification;
			// A (0,D,1)(0,1,1) model with D of 1 or 2 goes straight to the fixed step F. Otherwise
			// regular AR is reduced first, then seasonal AR, then the choice follows BD and D.
			if (arima.P == 0 && arima.BP == 0 && arima.Q == 1 && arima.BQ == 1 && (arima.D == 1 || arima.D == 2) && arima.BD == 1) {
				return app_f(cur);
			} else if (arima.P > 0) {
				return app_redp(cur);
			} else if (arima.BP > 0) {
				return app_redbp(cur);
			} else {
				if (arima.BD == 0) {
					if (arima.BQ > 0) {
						return app_bdq(cur);
					} else if (arima.D == 2) {
						return app_bdd2(cur);
					} else if (arima.D == 1) {
						return app_bdd1(cur);
					} else {
						return app_bdd0(cur);
					}
				} else {
					if (arima.D == 0) {
						arima = app_d0(arima);
					} else if (arima.D == 1) {
						arima = app_d1(arima);
					} else {
						arima = app_last(arima);
					}
					return reestimatemodel(arima);
				}
			}
		}
		
		private SArimaModel app_redp(SArimaModel cur) {
			SArimaSpecification models = new SArimaSpecification(cur.Specification);
			double s = 0.0;
			// s is the largest inverse of the positive real roots of the regular AR polynomial; it
			// stays 0 if there are none.
			Maths.Complex[] rts = cur.RegularAR.Roots();
			for (int i = 0; i < rts.Length; i++) {
				double re = rts[i].Re;
				double im = rts[i].Im;
				if (im == 0 && re > 0) {
					re = 1 / re;
					if (re > s) {
						s = re;
					}
				}
			}
			// Example: P = 2, D = 0, Q = 0 with a root at 1.25 gives s = 0.8, so P = 1, D = 1, no
			// mean, and Q = min(3, 1) = 1, then min(1, 2) = 1.
			models.P -= 1;
			if (s > .5) {
				models.D = Math.Min(models.D + 1, 2);
				m_mean = false;
			} else {
				m_mean = true;
			}
			models.Q = Math.Min(3, models.Q + 1);
			models.Q = Math.Min(models.Q, models.D + models.P);
			return reestimatemodel(models);
		}

		private SArimaModel app_redbp(SArimaModel cur) {
			SArimaSpecification spec = cur.Specification;
			spec.BP = 0;
			spec.BD = 1;
			spec.BQ = 1;
			m_ml = false;
			return reestimatemodel(spec);
		}

		private SArimaModel app_bdq(SArimaModel cur) {
			SArimaSpecification spec = cur.Specification;
			if (cur.BTheta(1) > 0) {
				spec.BD = 1;
				spec.BQ = 1;
				m_ml = false;
			} else {
				spec.BQ = 0;
				m_ml = false;
			}
			return reestimatemodel(spec);
		}

		/// <summary>
		/// With no regular MA, one is added and nothing else changes. Otherwise one MA order is
		/// removed; if the largest inverse positive real MA root exceeds 0.5, a regular difference
		/// goes too and the next step is C. Example: Q = 1, D = 2, root 1.4 gives s ≈ 0.71, so Q =
		/// 0, D = 1.
		/// </summary>
		private SArimaModel app_bdd2(SArimaModel cur) {
			SArimaSpecification spec = cur.Specification;
			if (spec.Q == 0) {
				spec.Q = 1;
				return reestimatemodel(spec);
			}
			double s = 0.0;
			Maths.Complex[] rts = cur.RegularMA.Roots();
			for (int i = 0; i < rts.Length; i++) {
				double re = rts[i].Re;
				double im = rts[i].Im;
				if (im == 0 && re > 0) {
					re = 1 / re;
					if (re > s) {
						s = re;
					}
				}
			}
			spec.Q -= 1;
			if (s > .5) {
				spec.D -= 1;
				m_mean = true;
				m_status = 'C';
			} else {
				spec.Q = Math.Max(1, spec.Q);
			}
			return reestimatemodel(spec);
		}

		private SArimaModel app_bdd1(SArimaModel cur) {
			SArimaSpecification spec = cur.Specification;
			spec.Q = Math.Max(1, spec.Q - 1);
			return reestimatemodel(spec);
		}

		/// <summary>
		/// A model with no differencing at all becomes ARMA(1,2) and the chain moves to case A.
		/// </summary>
		private SArimaModel app_bdd0(SArimaModel cur) {
			SArimaSpecification spec = cur.Specification;
			spec.P = 1;
			spec.Q = 2;
			m_status = 'A';
			return reestimatemodel(spec);
		}

		/// <summary>
		/// Regular MA above 2 is cut to 2 (next I), MA of 2 to 1 (next H). Otherwise one regular
		/// and one seasonal difference with MA(1) each are set, with no mean (next F).
		/// </summary>
		private SArimaSpecification app_d0(SArimaSpecification spec) {
			if (spec.Q > 2) {
				spec.Q = 2;
				m_ml = false;
				m_status = 'I';
			} else if (spec.Q > 1) {
				spec.Q = 1;
				m_ml = false;
				m_status = 'H';
			} else {
				spec.D = 1;
				spec.Q = 1;
				spec.BD = 1;
				spec.BQ = 1;
				m_mean = false;
				m_ml = false;
				m_status = 'F';
			}
			return spec;
		}

		private SArimaSpecification app_d1(SArimaSpecification spec) {
			// MA above 2 is cut to 2 with next step G; otherwise Q becomes 1 and the status is
			// left as it was.
			if (spec.Q > 2) {
				spec.Q = 2;
				m_ml = false;
				m_status = 'G';
			} else {
				spec.Q = 1;
			}
			return spec;
		}

		/// <summary>
		/// Two regular differences with MA(2), seasonal difference and seasonal MA(1), no mean; the
		/// next call goes to D.
		/// </summary>
		private SArimaSpecification app_last(SArimaSpecification spec) {
			spec.D = 2;
			spec.Q = 2;
			spec.BD = 1;
			spec.BQ = 1;
			m_mean = false;
			m_ml = false;
			m_status = 'D';
			return spec;
		}

		// -------------------- Other methods ----------------------
		private SArimaModel reestimatemodel(SArimaSpecification spec) {
			// Starts from a new model built only from spec on the stored series. The result is
			// kept in m_gls, and null is returned when the monitor yields none.
			RegArimaModel<SArimaModel> rm = new RegArimaModel<SArimaModel>(new SArimaModel(spec), m_data);
			rm.MeanCorrection = m_mean;
			CylaTec.SArima.Estimation.GlsSArimaMonitor mon = new CylaTec.SArima.Estimation.GlsSArimaMonitor();
			mon.UseML = m_ml;
			m_gls = mon.Process(rm);
			if (m_gls == null) {
				return null;
			}
			return m_gls.Model.Arima;
		}


		/// <summary>
		/// Scores arima with its coefficients as given and stores that as the estimation; m_fixed
		/// records that nothing was estimated.
		/// </summary>
		private void newmodel(SArimaModel arima) {
			RegArimaModel<SArimaModel> rm = new RegArimaModel<SArimaModel>(arima, m_data);
			rm.MeanCorrection = m_mean;
			m_gls = new RegArimaEstimation<SArimaModel>(rm, rm.Likelihood());
			m_fixed = true;
		}

		/// <summary>
		/// Evaluates a polynomial in theta (in -theta when d is 2), with the highest power at index
		/// 0 and the constant last. The table is chosen by d and by whether mq is 4. For d = 2 the
		/// sum is negated, shifted by 0.075 and clamped to [-0.98, 0.98].
		/// </summary>
		private double polyval(double theta, int mq, int d) {
			double v = 0;
			double X = 1.0;
			if (d == 2) {
				if (mq == 4) {
					for (int i = g_d2q.Length - 1; i >= 0; i--) {
						v += g_d2q[i] * X;
						X *= -theta;
					}
				} else {
					for (int i = g_d2m.Length - 1; i >= 0; i--) {
						v += g_d2m[i] * X;
						X *= -theta;
					}
				}
				v = -v + .075;
				if (v > .98) {
					v = .98;
				} else if (v < -0.98) {
					v = -0.98;
				}
			} else {
				if (mq == 4) {
					for (int i = g_airq.Length - 1; i >= 0; i--) {
						v += g_airq[i] * X;
						X *= theta;
					}
				} else {
					for (int i = g_airm.Length - 1; i >= 0; i--) {
						v += g_airm[i] * X;
						X *= theta;
					}
				}
				// Otherwise 0.02 is added in total and the result is rounded half away from zero
				// to two decimals. Example: -0.42 becomes -0.41, then -41 + 1 = -40, and
				// (int)(-40.5) = -40, giving -0.40.
				v += .01;
				v = v * 100 + 1;
				if (v < 0) {
					v = (int)(v - 0.5);
				} else {
					v = (int)(v + 0.5);
				}
				v /= 100;
			}
			return v;
		}

		private SArimaModel m_am;
		private bool m_fixed;
		private char m_status;
		private RegArimaEstimation<SArimaModel> m_gls;
		private double[] m_data;
		private bool m_mean;
		/// <summary>
		/// Starts true; steps turn it off, and only the UseML setter turns it back on.
		/// </summary>
		private bool m_ml = true;
		private double m_xl = .99;

		private static double[] g_airq = { 
												 -15056886.1051561, 
												 -4078642.71885349, 
												 125495713.468045, 
												 37289348.8076512, 
												 -479316449.488926, 
												 -155227766.622531,
												 1111992606.04581, 
												 389926250.516196, 
												 -1751058624.43012, 
												 -660203090.340804, 
												 1980874435.51278, 
												 796938928.504665, 
												 -1661466070.23159, 
												 -707321965.792925, 
												 1051006102.9552, 
												 469148293.26734, 
												 -504888372.223982, 
												 -233997977.625452, 
												 183900005.449306, 
												 87604349.1537447, 
												 -50281884.4050958, 
												 -24386669.522512, 
												 10115460.7380367, 
												 4959204.21687316, 
												 -1447199.24386675, 
												 -716551.068193267, 
												 138950.643779603, 
												 70587.0266796903,
												 -7978.45888823479, 
												 -4457.2794695701, 
												 183.67293330126, 
												 161.704844615717, 
												 6.28102914263037, 
												 -1.85013363024192, 
												 -0.467101412373999, 
												 -0.314388900223822 
		};

		private static double[] g_airm = { 
												 19534756.3065735, 
												 14086940.7022632, 
												 -182924843.962725, 
												 -124837916.382162, 
												 784012309.810082, 
												 506656270.824311, 
												 -2038249235.61787, 
												 -1247232362.43656, 
												 3590838832.74152, 
												 2078915691.93133, 
												 -4535854733.70324, 
												 -2480155366.19207, 
												 4239184467.5641, 
												 2182489856.62395, 
												 -2981785735.85705, 
												 -1438531031.1621, 
												 1590184460.79529, 
												 713771251.305322, 
												 -642824470.23853, 
												 -265666810.599684, 
												 195564418.343889, 
												 73301434.4799244, 
												 -44131652.5032554, 
												 -14679738.1353294,
												 7217478.45147075, 
												 2065102.68195992, 
												 -825912.908016856, 
												 -194312.700336529, 
												 62692.1279186573, 
												 11348.7961429655, 
												 -2901.28263818433, 
												 -364.564339836437, 
												 70.7021116258866,
												 5.00986705245536, 
												 -0.806732206713255, 
												 -0.129571848439844, 
												 -0.150316939442371 
		};

		static double[] g_d2q = { 
									-7368.86387334525, 
									5710.43080817024, 
									48965.504145987, 
									-27204.0336684033, 
									-140067.644904055, 
									53806.8353807028, 
									226611.284963096, 
									-56288.6010543245, 
									-228695.251634143, 
									32156.8573231266, 
									149568.75438303,
									-8389.54361805799, 
									-63758.2467027026, 
									-493.25676347804, 
									17390.2925238205,
									903.967061027686, 
									-2911.11942281865, -225.70146839166, 277.900060158067, 23.681866316816, -13.2508103079524, -0.999194312958687, 0.239589706532146, 0.0113994409953707, -0.000695571335187068 };

		private static double[] g_d2m = { 
									-616086.458289453, 
									-1932059.658157333, 
									1888404.632916568, 
									9787019.10995365, 
									-1114441.884239796, 
									-22155675.122442684, 
									-3177476.95176425, 
									29561037.36313684, 
									7132309.142901289, 
									-25792913.587434, 
									-6937541.06056724, 
									15416796.5673704, 
									3964374.23488546, 
									-6416573.28297885, 
									-1416866.92105579, 
									1848617.84825349, 
									314705.412928108, 
									-358340.765118489, 
									-41054.534775024, 
									44170.2532829458, 
									2792.7788714653, -3154.13411558056,
									-79.0998715967224, 
									114.532961893102, 
									-0.69086654460248, -0.920391422924575, -0.595788710264705, -0.682655329201659 };
	}
}
