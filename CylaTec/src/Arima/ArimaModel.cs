/*
 * Represents a seasonal ARIMA model whose moving-average part is held in two interchangeable
 * forms: a normalized backward filter with an innovation variance (m_bma, m_var), or a symmetric
 * filter that already carries the variance (m_sma). Whichever form is missing is rebuilt lazily by
 * bma(), @var() and sma(). The symmetric AR form (m_sar) and the stationarity and invertibility
 * flags are cached in the same way. Adding or subtracting models or constants works on the
 * symmetric forms as fractions and then cancels common factors through Simplify. Any mutator that
 * replaces a form must null the other one and call ClearCachedObjects.
 */
using System;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
namespace CylaTec.Arima{
	public class ArimaModel : AbstractArimaModel, IArimaModel, ILinearModel, ICloneable{
		private BFilter m_bar;
		private BFilter m_bma;
		private BFilter m_delta;
		private double m_var;
		private SFilter m_sar;
		private SFilter m_sma;
		private bool m_st;
		private bool m_inv;
		private bool m_initprop;

		/// <summary>
		/// Compares innovation variance, unit-root AR, stationary AR and MA in that order, each
		/// within eps, and returns at the first difference.
		/// </summary>
		public static bool Same(IArimaModel lm, IArimaModel rm, double eps){
			if(Math.Abs(lm.InnovationVariance - rm.InnovationVariance) > eps){
				return false;
			}
			if(!Same(lm.NonStationaryAR.Coefficients, rm.NonStationaryAR.Coefficients, eps)){
				return false;
			}
			if(!Same(lm.StationaryAR.Coefficients, rm.StationaryAR.Coefficients, eps)){
				return false;
			}
			if(!Same(lm.MA.Coefficients, rm.MA.Coefficients, eps)){
				return false;
			}
			return true;
		}

		/// <summary>
		/// Two null arrays are equal, and one null array is not. Trailing coefficients below eps
		/// are dropped before the lengths are compared. For example, with eps 1e-9, {1, -0.5,
		/// 1e-12} equals {1, -0.5}.
		/// </summary>
		private static bool Same(double[] l, double[] r, double eps){
			if(l == null && r == null){
				return true;
			}
			if(l == null || r == null){
				return false;
			}
			int nl = l.Length - 1;
			int nr = r.Length - 1;
			// ignore negligible highest-order coefficients
			while(nl >= 0 && Math.Abs(l[nl]) < eps){
				nl--;
			}
			while(nr >= 0 && Math.Abs(r[nr]) < eps){
				nr--;
			}
			if(nl != nr){
				return false;
			}
			for(int i = 0; i <= nr; i++){
				if(Math.Abs(l[i] - r[i]) > eps){
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Leaves every field null so that Promote can assign the filters directly.
		/// </summary>
		private ArimaModel(int dummy){
		}

		public ArimaModel(){
			m_bar = new BFilter(0);
			m_bma = new BFilter(0);
			m_delta = new BFilter(0);
			m_var = 1d;
		}

		/// <summary>
		/// The stationary model's whole AR becomes the stationary part, and ur, if given, becomes
		/// the unit-root part.
		/// </summary>
		public ArimaModel(IArimaModel starima, BFilter ur){
			if(!starima.IsStationary){
				throw new ArimaException("acgf_err_st");
			}
			m_bar = new BFilter(starima.AR);
			m_bma = new BFilter(starima.MA);
			if(ur == null){
				m_delta = new BFilter(0);
			}
			else{
				m_delta = new BFilter(ur);
			}
			m_var = starima.InnovationVariance;
		}

		public ArimaModel(IArimaModel arima){
			m_delta = new BFilter(arima.NonStationaryAR);
			m_bar = new BFilter(arima.StationaryAR);
			m_bma = new BFilter(arima.MA);
			m_var = arima.InnovationVariance;
		}

		public ArimaModel(BFilter ar, BFilter delta, BFilter ma, double @var){
			m_var = @var;
			if(ar == null){
				m_bar = new BFilter(0);
			}
			else{
				m_bar = new BFilter(ar);
			}
			if(ma == null){
				m_bma = new BFilter(0);
			}
			else{
				m_bma = new BFilter(ma);
			}
			if(delta == null){
				m_delta = new BFilter(0);
			}
			else{
				m_delta = new BFilter(delta);
			}
			check();
		}

		/// <summary>
		/// The MA comes in symmetric form, so m_var is not set here; it is derived when the
		/// symmetric filter is decomposed.
		/// </summary>
		public ArimaModel(BFilter ar, BFilter delta, SFilter ma){
			if(ar == null){
				m_bar = new BFilter(0);
			}
			else{
				m_bar = new BFilter(ar);
			}
			if(ma == null){
				m_bma = new BFilter(0);
			}
			else{
				m_sma = new SFilter(ma);
			}
			if(delta == null){
				m_delta = new BFilter(0);
			}
			else{
				m_delta = new BFilter(delta);
			}
			check();
		}

		public ArimaModel(ArimaModel m) : base(m){
			m_bar = new BFilter(m.m_bar);
			m_delta = new BFilter(m.m_delta);
			m_var = m.m_var;
			if(m.m_sar != null){
				m_sar = new SFilter(m.m_sar);
			}
			if(m.m_bma != null){
				m_bma = new BFilter(m.m_bma);
			}
			if(m.m_sma != null){
				m_sma = new SFilter(m.m_sma);
			}
		}

		/// <summary>
		/// Takes the given filters as they are, without copying them. At least one of bma and sma
		/// must be non-null, so that the other can be derived later.
		/// </summary>
		internal static ArimaModel Promote(BFilter bar, BFilter ur, SFilter sar, BFilter bma, double @var, SFilter sma){
			ArimaModel model = new ArimaModel(0);
			model.m_bar = bar;
			model.m_delta = ur;
			model.m_sar = sar;
			model.m_bma = bma;
			model.m_sma = sma;
			model.m_var = @var;
			model.check();
			return model;
		}

		public override int ARCount{
			get{
				return StationaryARCount + NonStationaryARCount;
			}
		}

		public override int StationaryARCount{
			get{
				return m_bar.Degree;
			}
		}

		public override int NonStationaryARCount{
			get{
				return m_delta.Degree;
			}
		}

		/// <summary>
		/// Prefers the backward MA and falls back to the degree of the symmetric form.
		/// </summary>
		public override int MACount{
			get{
				if(m_bma != null){
					return m_bma.Degree;
				}
				return m_sma.Degree;
			}
		}

		public override object Clone(){
			return new ArimaModel(this);
		}

		/// <summary>
		/// The full AR polynomial is the product of the stationary and unit-root parts.
		/// </summary>
		public override BFilter AR{
			get{
				return m_bar * m_delta;
			}
		}

		public override BFilter MA{
			get{
				return bma();
			}
		}

		public void Normalize(){
			SetInnovationVariance(1d);
		}

		public override BFilter StationaryAR{
			get{
				return m_bar;
			}
		}

		public override BFilter NonStationaryAR{
			get{
				return m_delta;
			}
		}

		public void SetNonStationaryAR(BFilter ur){
			if(ur != null){
				m_delta = new BFilter(ur);
			}
			else{
				m_delta = new BFilter(0);
			}
			ClearCachedObjects();
		}

		public override double InnovationVariance{
			get{
				return @var();
			}
		}

		public void SetInnovationVariance(double newvar){
			if(newvar != @var()){
				if(m_sma != null){
					m_sma.Mul(newvar / m_var);
				}
				m_var = newvar;
				ClearCachedObjects();
			}
		}

		public bool IsWhiteNoise{
			get{
				if(m_bar.Degree != 0){
					return false;
				}
				if(m_delta.Degree != 0){
					return false;
				}
				if(m_bma != null && m_bma.Degree != 0){
					return false;
				}
				if(m_sma != null && m_sma.Degree != 0){
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// A model with unit roots is never null. Otherwise it is null when its MA spectrum is
		/// zero.
		/// </summary>
		public override bool IsNull{
			get{
				if(m_delta.Degree == 0){
					if(m_sma == null){
						return m_var == 0d;
					}
					return m_sma.IsNull;
				}
				return false;
			}
		}

		public override bool IsStationary{
			get{
				if(!m_initprop){
					initproperties();
				}
				return m_st;
			}
		}

		public override bool IsInvertible{
			get{
				if(!m_initprop){
					initproperties();
				}
				return m_inv;
			}
		}

		public ArimaModel DoStationary(BFilter ur){
			return dostationary(ur);
		}

		IArimaModel IArimaModel.DoStationary(BFilter ur){
			return dostationary(ur);
		}

		/// <summary>
		/// Builds a model with the unit-root part removed. When ur is not null, it is multiplied by
		/// m_delta.
		/// </summary>
		private ArimaModel dostationary(BFilter ur){
			if(ur != null){
				ur.Mul(m_delta);
			}
			return Promote(m_bar, new BFilter(0), null, m_bma, m_var, m_sma == null ? null : new SFilter(m_sma));
		}

		public static ArimaModel Add(ArimaModel l, IArimaModel r){
			return l + new ArimaModel(r);
		}

		public static ArimaModel operator +(ArimaModel l, IArimaModel r){
			return l + new ArimaModel(r);
		}

		public static ArimaModel Add(IArimaModel l, ArimaModel r){
			return new ArimaModel(l) + r;
		}

		public static ArimaModel operator +(IArimaModel l, ArimaModel r){
			return new ArimaModel(l) + r;
		}

		public static ArimaModel Add(ArimaModel l, ArimaModel r){
			return l + r;
		}

		public static ArimaModel operator +(ArimaModel l, ArimaModel r){
			return pm(l, r, true);
		}

		/// <summary>
		/// Treats each side as the fraction sma/(AR), combining them as a/b ± c/d = (a·d ±
		/// c·b)/(b·d). Factors common to both ARs, and then to both unit-root parts, are cancelled
		/// first. This leaves lar and rar holding only each side's own factors. The result uses the
		/// reduced product as its denominator.
		/// </summary>
		private static ArimaModel pm(ArimaModel l, ArimaModel r, bool plus){
			if(r.IsWhiteNoise){
				if(plus){
					return l + r.@var();
				}
				return l - r.@var();
			}
			// The white-noise shortcut for the left side applies only to addition; subtraction
			// falls through to the general path.
			if(l.IsWhiteNoise){
				if(plus){
					return l.@var() + r;
				}
			}
			BFilter lar = l.m_bar;
			BFilter rar = r.m_bar;
			BFilter ar = null;
			// From the way it is used here, when Simplify succeeds, Left and Right hold each
			// side's filter with the common factor removed.
			BFilter.SimplifyingTool arTool = new BFilter.SimplifyingTool(true);
			if(arTool.Simplify(lar, rar)){
				ar = lar * arTool.Right;
				lar = arTool.Left;
				rar = arTool.Right;
			}
			else{
				ar = lar * rar;
			}
			BFilter ldelta = l.m_delta;
			BFilter rdelta = r.m_delta;
			BFilter delta = null;
			BFilter.SimplifyingTool deltaTool = new BFilter.SimplifyingTool(true);
			if(deltaTool.Simplify(ldelta, rdelta)){
				delta = ldelta * deltaTool.Right;
				lar *= deltaTool.Left;
				rar *= deltaTool.Right;
			}
			else{
				delta = ldelta * rdelta;
				lar *= ldelta;
				rar *= rdelta;
			}
			SFilter slar = new SFilter((IFiniteFilter)lar);
			SFilter srar = new SFilter((IFiniteFilter)rar);
			SFilter lsma = l.sma();
			SFilter rsma = r.sma();
			SFilter sma;
			if(plus){
				sma = lsma * srar + rsma * slar;
			}
			else{
				sma = lsma * srar - rsma * slar;
			}
			// If the combined MA spectrum vanishes, the result is the zero-variance white noise
			// model.
			if(sma.IsNull){
				return new ArimaModel(null, null, null, 0d);
			}
			// Only the symmetric MA is supplied, so the backward MA and the variance are
			// decomposed from it when first needed.
			ArimaModel model = Promote(ar, delta, null, null, 0d, sma);
			model.Simplify();
			return model;
		}

		public static ArimaModel Add(ArimaModel l, double v){
			return l + v;
		}

		/// <summary>
		/// Adding white noise of variance v to sma/sar gives (sma + v·sar)/sar, so only the
		/// numerator changes.
		/// </summary>
		public static ArimaModel operator +(ArimaModel l, double v){
			if(l.IsWhiteNoise){
				return new ArimaModel(null, null, null, v + l.@var());
			}
			SFilter sma = l.sma();
			SFilter sar = l.sar();
			SFilter nsma = sma + v * sar;
			ArimaModel model = Promote(l.m_bar, l.m_delta, l.m_sar, null, 0d, nsma);
			model.Simplify();
			return model;
		}

		/// <summary>
		/// For white noise, only the variance changes, and m_sma is cleared so it will be rebuilt
		/// from it. Otherwise, the symmetric MA is updated and the backward form is cleared.
		/// </summary>
		public void Add(double v){
			if(IsWhiteNoise){
				m_var = @var() + v;
				m_sma = null;
			}
			else{
				m_sma = sma() + v * sar();
				m_bma = null;
			}
			ClearCachedObjects();
		}

		public void Sub(double v){
			if(IsWhiteNoise){
				m_var = @var() - v;
				m_sma = null;
			}
			else{
				m_sma = sma() - v * sar();
				m_bma = null;
			}
			ClearCachedObjects();
		}

		public static ArimaModel Add(double v, ArimaModel l){
			return l + v;
		}

		public static ArimaModel operator +(double v, ArimaModel l){
			return l + v;
		}

		public static ArimaModel Subtract(ArimaModel l, ArimaModel r){
			return l - r;
		}

		public static ArimaModel operator -(ArimaModel l, ArimaModel r){
			return pm(l, r, false);
		}

		public static ArimaModel Subtract(ArimaModel l, double v){
			return l - v;
		}

		public static ArimaModel operator -(ArimaModel l, double v){
			if(l.IsWhiteNoise){
				return new ArimaModel(null, null, null, l.@var() - v);
			}
			SFilter sma = l.sma();
			SFilter sar = l.sar();
			SFilter nsma = sma - v * sar;
			ArimaModel model = Promote(l.m_bar, l.m_delta, l.m_sar, null, 0d, nsma);
			model.Simplify();
			return model;
		}

		/// <summary>
		/// Cancels common factors between the stationary AR and the MA, which drops both symmetric
		/// caches. If the MA cannot be decomposed, the resulting ArimaException makes this return
		/// false.
		/// </summary>
		public bool Simplify(){
			try{
				BFilter.SimplifyingTool tool = new BFilter.SimplifyingTool(false);
				if(tool.Simplify(m_bar, bma())){
					m_bar = tool.Left;
					m_bma = tool.Right;
					m_sar = null;
					m_sma = null;
					ClearCachedObjects();
					return true;
				}
				return false;
			}
			catch(ArimaException){
				return false;
			}
		}

		protected override Spectrum InitSpectrum(){
			try{
				SFResponse.SimplifyingTool tool = new SFResponse.SimplifyingTool();
				// With unit roots present, it first tries to cancel them against the MA response,
				// so that the denominator holds only the remaining unit-root factors times the
				// stationary AR. Any failure falls back to the plain sma/sar spectrum.
				if(m_delta.Length > 1){
					SFResponse response = new SFResponse(sma());
					if(tool.Simplify(response, m_delta)){
						return new Spectrum(tool.Left.ToSFilter(), new SFilter((IFiniteFilter)m_bar) * tool.Right.ToSFilter());
					}
				}
				return new Spectrum(sma(), sar());
			}
			catch{
				return new Spectrum(sma(), sar());
			}
		}

		private void initproperties(){
			m_st = true;
			// Any unit-root factor beyond the constant term makes the model nonstationary.
			if(m_delta.Length > 1){
				m_st = false;
			}
			Complex[] roots = bma().Roots();
			m_inv = true;
			if(roots != null){
				for(int i = 0; i < roots.Length; i++){
					// A root on or inside the unit circle (|z|² ≤ 1) makes the MA non-invertible.
					// If Roots returns null, the model counts as invertible.
					if(roots[i].AbsSquare() <= 1d){
						m_inv = false;
						break;
					}
				}
			}
			m_initprop = true;
		}

		/// <summary>
		/// Strips leading zero coefficients, for example {0, 0, 1, -0.5} becomes {1, -0.5}. It
		/// returns null when nothing changed, so the caller keeps the original, and returns a
		/// default filter when every coefficient is zero.
		/// </summary>
		private static BFilter check(BFilter bf){
			if(bf == null){
				return null;
			}
			double[] coeffs = bf.Coefficients;
			int nzeros = 0;
			for(; nzeros < coeffs.Length && coeffs[nzeros] == 0d; nzeros++){
			}
			if(nzeros == coeffs.Length){
				return new BFilter();
			}
			if(nzeros > 0){
				double[] ncoeffs = new double[coeffs.Length - nzeros];
				for(int i = 0; i < ncoeffs.Length; i++){
					ncoeffs[i] = coeffs[i + nzeros];
				}
				Polynomial p = Polynomial.Promote(ncoeffs);
				return BFilter.Promote(p);
			}
			return null;
		}

		/// <summary>
		/// Guarantees non-null AR and unit-root filters. Replacing a filter invalidates the
		/// symmetric cache derived from it.
		/// </summary>
		private void check(){
			if(m_delta == null){
				m_delta = new BFilter(0);
			}
			BFilter bar;
			if(m_bar == null){
				m_bar = new BFilter(0);
			}
			else{
				bar = check(m_bar);
				if(bar != null){
					m_bar = bar;
					m_sar = null;
				}
			}
			BFilter bma = check(m_bma);
			if(bma != null){
				m_bma = bma;
				m_sma = null;
			}
		}

		private void ma_stob(){
			// A symmetric filter of length 1 or less is a constant, so the MA is trivial and that
			// weight is the variance.
			if(m_sma.Length <= 1){
				m_bma = new BFilter(0);
				m_var = m_sma.Weight(0);
				return;
			}
			SFRDecomposer decomposer = new SFRDecomposer();
			if(!decomposer.Decompose(m_sma)){
				throw new ArimaException("dcmp_err_invalid");
			}
			m_bma = decomposer.BFilter;
			// The decomposed filter is normalized, and the factor Normalize returns is squared to
			// give the innovation variance.
			double scale = m_bma.Normalize();
			m_bma.AdjustDegree();
			m_var = scale * scale;
		}

		private void ar_btos(){
			m_sar = new SFilter((IFiniteFilter)(m_bar * m_delta));
		}

		/// <summary>
		/// The symmetric MA is scaled by the variance, so it represents the full MA spectrum
		/// numerator.
		/// </summary>
		private void ma_btos(){
			m_sma = new SFilter((IFiniteFilter)m_bma);
			m_sma.Mul(m_var);
		}

		private BFilter bma(){
			if(m_bma == null){
				ma_stob();
			}
			return m_bma;
		}

		internal double @var(){
			if(m_bma == null){
				ma_stob();
			}
			return m_var;
		}

		internal SFilter sma(){
			if(m_sma == null){
				ma_btos();
			}
			return m_sma;
		}

		internal SFilter sar(){
			if(m_sar == null){
				ar_btos();
			}
			return m_sar;
		}
	}
}
