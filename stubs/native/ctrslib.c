/*
 * ctrslib.c - plain stand-in for the native TRAMO-SEATS engine ctrslib.dll.
 *
 * It answers the calls of the managed bridge in CylaTec/src/SeasonalAdjustment/TramoSeats/C2Net
 * (C2Net.cs, class Spec; Monitor.cs, class Monitor), all Cdecl:
 *     int    CStart(int length)          starts a session (0 aborts it)
 *     void   SetSeriesStart(int freq, int year, int period)      period: 0-based position in the year
 *     void   SetSeriesData(double* data, int length)              NaN marks a missing value
 *     int    SetIParam(int code, int value)          code: IParam; returns 0 when rejected
 *     double SetDParam(int code, double value)       code: DParam; returns 0.0 when rejected
 *     int    SetIParams(int code, int* values, int length)        code: IParams (JPR..JQS)
 *     double SetDParams(int code, double* values, int length)     code: DParams (PHI..BTH)
 *     int    AddIntervention(double delta, double deltas, int id1ds, int regeffect)  returns its index
 *     void   AddSequence(int ivar, int ipos, int ilen)  marks ilen periods from ipos (1-based) in intervention ivar
 *     void   AddOutlier(int pos, int code)            pos 1-based, code: OutlierType (AO=1, LS, TC, SO)
 *     void   AddVariable(double* data, int len, sbyte* name, int regeffect)
 *     void   SetCalendar(int nvars, int len)  /  void SetCalendarData(int idx, double* data)
 *     int    CRun()          full run (pre-adjustment and decomposition); 0 on error
 *     int    CPreprocess()   pre-adjustment only; 0 on error
 *     sbyte* CError()        text of the last error
 *     int    CEnd()          ends the session
 * Every pointer is pinned only during the call, so everything is copied. The regressor name of
 * AddVariable comes without a terminator nor a length, so it is not read.
 * The results go back through libentry.so (entry.dll): EntryCall(code, buffer, size), with the
 * codes of the managed enum EntryCode (TramoSeats/C2Net/SeatsPrimitives.cs).
 *
 * Method (plain, no model identification, no estimation, no outlier search, no tests):
 *  - transformation: LAM 0 = log, 1 = levels (default), -1 = log when the series is positive;
 *  - missing values are filled by linear interpolation between their neighbours;
 *  - regression: ordinary least squares (Householder QR) of the (transformed) series on a
 *    constant and the regressors handed over (fixed outliers, interventions, calendar columns,
 *    user variables); the linearised series is the series less (divided by, under log) their
 *    effects; engine-made calendar regressors (ITRAD, IEAST) are not built;
 *  - ARIMA: the orders and coefficients of the specification, or its defaults (airline model
 *    (0 1 1)(0 1 1) with mean, starting values phi -0.1, th -0.2), residuals by the conditional
 *    recursion of that model on the differenced linearised series, with their usual statistics;
 *  - decomposition of the linearised series: centred moving-average trend (2 x freq for an even
 *    frequency, freq terms for an odd one; at the ends the weights that fall inside the series,
 *    renormalised), seasonal factors as the means per period of the detrended series (normalised
 *    to sum 0, or to mean 1 when multiplicative), irregular as the rest; final components add the
 *    regression effects to the component their effect names (AO, TC to the irregular, LS to the
 *    trend, SO and calendar to the seasonal, separate/SA/cycle to the irregular).
 *  Under log the seasonal and irregular factors are handed over in percent, as the managed side
 *  expects.
 * The numeric routines it shares with cx12lib.c (interpolation, differencing, trend, seasonal
 * means, least squares) are in plain.c.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "plain.h"

extern void EntryCall(int code, double *buffer, int size);

/* EntryCode values (SeatsPrimitives.cs) */
enum {
    E_NOUTLIERS = 20, E_NTD = 21, E_NEASTER = 22, E_MEAN = 23, E_LOG = 24,
    E_PHI = 10, E_TH = 11, E_BPHI = 12, E_BTH = 13, E_D = 16, E_BD = 17,
    E_NTEST = 43, E_BIC = 46, E_RUNS = 47, E_QVAL = 50, E_QVAL2 = 51, E_QS = 52,
    E_SKEW = 55, E_KURT = 56, E_MU = 60, E_TMU = 62,
    E_OUTVAL = 69, E_OUTTSTAT = 71, E_OUTTYPE = 169, E_OUTPOS = 170,
    E_REGSVAL = 72, E_REGSTVAL = 74, E_RINTERPVAL = 78, E_RINTERPSE = 79, E_INTERPPOS = 81,
    E_RES = 100, E_RESSE = 101,
    E_PHITSTAT = 120, E_THTSTAT = 121, E_BPHITSTAT = 122, E_BTHTSTAT = 123,
    E_OUTSEAS = 199, E_LIN = 200, E_OUTIRR = 201, E_OUTTREND = 202, E_TDSERIES = 204, E_OUTSERIES = 205,
    E_SEPREG = 207, E_TRENDREG = 208, E_SEASREG = 209, E_IRRREG = 210, E_SAREG = 211, E_CYCLEREG = 212,
    E_INTERPSERIES = 213, E_CALSERIES = 220,
    E_SEATSMEAN = 1023, E_SEATSPHI = 1010, E_SEATSTH = 1011, E_SEATSBPHI = 1012, E_SEATSBTH = 1013,
    E_SEATSD = 1016, E_SEATSBD = 1017, E_SEATSSTDERR = 1047, E_IRRVAR = 1067,
    E_STOCHTREND = 1200, E_STOCHSEAS = 1201, E_STOCHSA = 1203, E_STOCHIRR = 1204,
    E_FINALSA = 1309, E_FINALTREND = 1310, E_FINALSEAS = 1311, E_FINALIRR = 1312
};

/* IParam, DParam, IParams, DParams, OutlierType, RegEffect (SeatsPrimitives.cs) */
enum { P_LAM = 0, P_ITRAD, P_IEAST, P_IDUR, P_IMEAN, P_P, P_D, P_Q, P_BP, P_BD, P_BQ, P_INIC, P_IDIF,
       P_IATIP, P_AIO, P_INTERP, P_INT1, P_INT2, P_NOADMISS, P_IMVX, P_UNITS, P_NPRED, P_LOGN, NIPARAM };
enum { D_VA = 1, D_CANCEL, D_UB1, D_UB2, D_UBP, D_XL, D_TSIG, D_TOL, D_RMOD, D_EPSPHI, D_PCR, D_PC,
       D_MAXBIAS, D_FCT, D_DELTATC, NDPARAM };
enum { PS_PHI = 0, PS_TH, PS_BPHI, PS_BTH, NPARAMS };
enum { O_AO = 1, O_LS = 2, O_TC = 3, O_SO = 4 };
enum { R_SEPARATE = 0, R_TREND, R_SEASONAL, R_IRREGULAR, R_SA, R_CYCLE, R_CALENDAR, NREGEFFECT };

typedef struct { int pos, code; } outlier_t;
typedef struct { double delta, deltas; int d1ds, effect, nseq; int *pos, *len; } interv_t;
typedef struct { double *data; int len, effect; } var_t;

static int g_ip[NIPARAM], g_ipset[NIPARAM];
static double g_dp[NDPARAM];
static int g_dpset[NDPARAM];
static double *g_dps[NPARAMS];
static int g_dpsn[NPARAMS];
static int *g_ips[NPARAMS];
static int g_ipsn[NPARAMS];
static outlier_t *g_out;
static int g_nout;
static interv_t *g_int;
static int g_nint;
static var_t *g_var;
static int g_nvar;
static double **g_cal;
static int g_ncal, g_callen;

static void clear(void)
{
    int i;
    free(g_x); g_x = NULL; g_n = 0;
    for (i = 0; i < NPARAMS; ++i) {
        free(g_dps[i]); g_dps[i] = NULL; g_dpsn[i] = 0;
        free(g_ips[i]); g_ips[i] = NULL; g_ipsn[i] = 0;
    }
    free(g_out); g_out = NULL; g_nout = 0;
    for (i = 0; i < g_nint; ++i) { free(g_int[i].pos); free(g_int[i].len); }
    free(g_int); g_int = NULL; g_nint = 0;
    for (i = 0; i < g_nvar; ++i) free(g_var[i].data);
    free(g_var); g_var = NULL; g_nvar = 0;
    for (i = 0; i < g_ncal; ++i) free(g_cal[i]);
    free(g_cal); g_cal = NULL; g_ncal = 0; g_callen = 0;
    memset(g_ip, 0, sizeof g_ip); memset(g_ipset, 0, sizeof g_ipset);
    memset(g_dp, 0, sizeof g_dp); memset(g_dpset, 0, sizeof g_dpset);
    /* the defaults the managed specification leaves out (TramoSeatsAttribute defaults) */
    g_ip[P_LAM] = 1; g_ip[P_IMEAN] = 1; g_ip[P_D] = 1; g_ip[P_Q] = 1; g_ip[P_BD] = 1; g_ip[P_BQ] = 1;
    g_ip[P_IDUR] = 6;
    g_dp[D_DELTATC] = 0.7;
}

/* ---------------------------------------------------------------- session and settings */

int CStart(int length)
{
    clear();
    return start_series(length);
}

int CEnd(void)
{
    clear();
    return 1;
}

int SetIParam(int code, int value)
{
    if (code < 0 || code >= NIPARAM) return 0;
    g_ip[code] = value; g_ipset[code] = 1;
    return 1;
}

double SetDParam(int code, double value)
{
    if (code < D_VA || code >= NDPARAM) return 0.0;
    g_dp[code] = value; g_dpset[code] = 1;
    return 1.0;
}

int SetIParams(int code, int *values, int length)
{
    if (code < 0 || code >= NPARAMS || length < 0 || (length > 0 && values == NULL)) return 0;
    free(g_ips[code]);
    g_ips[code] = (int *)xrealloc(NULL, sizeof(int) * (length + 1));
    if (length > 0) memcpy(g_ips[code], values, sizeof(int) * length);
    g_ipsn[code] = length;
    return 1;
}

double SetDParams(int code, double *values, int length)
{
    if (code < 0 || code >= NPARAMS || length < 0 || (length > 0 && values == NULL)) return 0.0;
    free(g_dps[code]);
    g_dps[code] = (double *)xrealloc(NULL, sizeof(double) * (length + 1));
    if (length > 0) memcpy(g_dps[code], values, sizeof(double) * length);
    g_dpsn[code] = length;
    return 1.0;
}

int AddIntervention(double delta, double deltas, int id1ds, int regeffect)
{
    interv_t *iv;
    g_int = (interv_t *)xrealloc(g_int, sizeof(interv_t) * (g_nint + 1));
    iv = g_int + g_nint;
    memset(iv, 0, sizeof *iv);
    iv->delta = delta; iv->deltas = deltas; iv->d1ds = id1ds; iv->effect = regeffect;
    return g_nint++;
}

void AddSequence(int ivar, int ipos, int ilen)
{
    interv_t *iv;
    if (ivar < 0 || ivar >= g_nint) return;
    iv = g_int + ivar;
    iv->pos = (int *)xrealloc(iv->pos, sizeof(int) * (iv->nseq + 1));
    iv->len = (int *)xrealloc(iv->len, sizeof(int) * (iv->nseq + 1));
    iv->pos[iv->nseq] = ipos - 1; iv->len[iv->nseq] = ilen; /* kept 0-based */
    ++iv->nseq;
}

void AddOutlier(int pos, int code)
{
    g_out = (outlier_t *)xrealloc(g_out, sizeof(outlier_t) * (g_nout + 1));
    g_out[g_nout].pos = pos - 1; g_out[g_nout].code = code; /* kept 0-based */
    ++g_nout;
}

void AddVariable(double *data, int len, signed char *name, int regeffect)
{
    var_t *v;
    (void)name; /* not terminated and without length: not read */
    if (data == NULL || len <= 0) return;
    g_var = (var_t *)xrealloc(g_var, sizeof(var_t) * (g_nvar + 1));
    v = g_var + g_nvar;
    v->data = (double *)xrealloc(NULL, sizeof(double) * len);
    memcpy(v->data, data, sizeof(double) * len);
    v->len = len; v->effect = regeffect;
    ++g_nvar;
}

void SetCalendar(int nvars, int len)
{
    int i;
    for (i = 0; i < g_ncal; ++i) free(g_cal[i]);
    free(g_cal); g_cal = NULL; g_ncal = 0; g_callen = 0;
    if (nvars <= 0 || len <= 0) return;
    g_cal = (double **)xrealloc(NULL, sizeof(double *) * nvars);
    for (i = 0; i < nvars; ++i) {
        g_cal[i] = (double *)xrealloc(NULL, sizeof(double) * len);
        memset(g_cal[i], 0, sizeof(double) * len);
    }
    g_ncal = nvars; g_callen = len;
}

void SetCalendarData(int idx, double *data)
{
    if (idx < 0 || idx >= g_ncal || data == NULL) return;
    memcpy(g_cal[idx], data, sizeof(double) * g_callen);
}

/* ---------------------------------------------------------------- numerics */

/* c = a * b (polynomials in B, a of degree na, b of degree nb) */
static void polymul(const double *a, int na, const double *b, int nb, double *c)
{
    int i, j;
    for (i = 0; i <= na + nb; ++i) c[i] = 0;
    for (i = 0; i <= na; ++i)
        for (j = 0; j <= nb; ++j) c[i + j] += a[i] * b[j];
}

static double acf(const double *a, int m, int lag, int sq)
{
    double mean = 0, num = 0, den = 0;
    int i;
    for (i = 0; i < m; ++i) mean += sq ? a[i] * a[i] : a[i];
    mean /= m;
    for (i = 0; i < m; ++i) {
        double u = (sq ? a[i] * a[i] : a[i]) - mean;
        den += u * u;
        if (i >= lag) num += u * ((sq ? a[i - lag] * a[i - lag] : a[i - lag]) - mean);
    }
    return den > 0 ? num / den : 0;
}

static double ljungbox(const double *a, int m, int from, int step, int count, int sq)
{
    double q = 0;
    int j, lag;
    for (j = 0, lag = from; j < count && lag < m; ++j, lag += step) {
        double r = acf(a, m, lag, sq);
        q += r * r / (m - lag);
    }
    return m * (m + 2.0) * q;
}

static void send(int code, double *buf, int size)
{
    EntryCall(code, buf, size);
}

static void send1(int code, double v)
{
    EntryCall(code, &v, 1);
}

/* the coefficient i of the array parameter code, or its default */
static double coef(int code, int i, double def)
{
    return (g_dps[code] != NULL && i < g_dpsn[code]) ? g_dps[code][i] : def;
}

/* ---------------------------------------------------------------- the run */

static int run(int all)
{
    int n = g_n, freq = g_freq, i, j, k, t, nmiss = 0, logt, lam, ncols, nc;
    int np, nd, nq, nbp, nbd, nbq, ar, ma, m, r0, nres, npar;
    double *x, *y, *X, *b, *ts, *fit, *lin, *linl, *T, *S, *I;
    double *eff[NREGEFFECT], *oeff[NREGEFFECT], *ceff;
    double *w, *a, *phi, *th, *bphi, *bth, *arp, *map, *buf;
    int *kind, *idx;
    double mu = 0, sd = 0, ss = 0, sig2, rse, m3 = 0, m4 = 0, vi = 0, mi = 0;
    int runs, ntot;

    if (!check_series(1, "Invalid frequency %d")) return 0;
    np = g_ip[P_P]; nd = g_ip[P_D]; nq = g_ip[P_Q]; nbp = g_ip[P_BP]; nbd = g_ip[P_BD]; nbq = g_ip[P_BQ];
    if (np < 0 || nd < 0 || nq < 0 || nbp < 0 || nbd < 0 || nbq < 0) {
        snprintf(g_err, sizeof g_err, "Invalid ARIMA orders");
        return 0;
    }
    ar = np + nbp * freq; ma = nq + nbq * freq;
    m = n - nd - nbd * freq;
    if (m - ar <= np + nq + nbp + nbq + 1) {
        snprintf(g_err, sizeof g_err, "Series too short for the model: %d observations", n);
        return 0;
    }

    /* missing values, filled by linear interpolation */
    x = (double *)xrealloc(NULL, sizeof(double) * n);
    for (i = 0; i < n; ++i) if (isnan(g_x[i])) ++nmiss;
    if (nmiss == n) {
        free(x);
        snprintf(g_err, sizeof g_err, "No observation in the series");
        return 0;
    }
    interpolate(g_x, n, x);

    /* transformation */
    lam = g_ip[P_LAM];
    logt = lam == 0;
    if (lam == -1) {
        logt = 1;
        for (i = 0; i < n; ++i) if (x[i] <= 0) { logt = 0; break; }
    }
    if (logt) {
        for (i = 0; i < n; ++i)
            if (x[i] <= 0) {
                free(x);
                snprintf(g_err, sizeof g_err, "Log transformation of a series with non positive values");
                return 0;
            }
    }
    y = (double *)xrealloc(NULL, sizeof(double) * n);
    for (i = 0; i < n; ++i) y[i] = logt ? log(x[i]) : x[i];

    /* regressors: constant, outliers (when not sent as interventions), interventions, calendar, variables */
    ncols = 1 + g_nout + g_nint + g_ncal + g_nvar;
    X = (double *)xrealloc(NULL, sizeof(double) * n * ncols);
    kind = (int *)xrealloc(NULL, sizeof(int) * ncols);  /* 0 constant, 1 outlier, 2 other regressor */
    idx = (int *)xrealloc(NULL, sizeof(int) * ncols);   /* effect (RegEffect) or outlier type */
    memset(X, 0, sizeof(double) * n * ncols);
    nc = 0;
    for (i = 0; i < n; ++i) X[i] = 1;
    kind[nc] = 0; idx[nc] = -1; ++nc;
    for (j = 0; j < g_nout; ++j) {
        int pos = g_out[j].pos, code = g_out[j].code;
        double *c = X + nc * n;
        if (pos < 0 || pos >= n || code < O_AO || code > O_SO) continue;
        for (t = pos; t < n; ++t) {
            switch (code) {
            case O_AO: c[t] = t == pos ? 1 : 0; break;
            case O_LS: c[t] = 1; break;
            case O_TC: c[t] = pow(g_dp[D_DELTATC], t - pos); break;
            case O_SO: c[t] = (t - pos) % freq == 0 ? 1 : (freq > 1 ? -1.0 / (freq - 1) : 0); break;
            }
        }
        kind[nc] = 1; idx[nc] = j; ++nc;
    }
    for (j = 0; j < g_nint; ++j) {
        interv_t *iv = g_int + j;
        double *c = X + nc * n;
        int q;
        for (q = 0; q < iv->nseq; ++q)
            for (t = iv->pos[q]; t < iv->pos[q] + iv->len[q]; ++t)
                if (t >= 0 && t < n) c[t] = 1;
        if (iv->delta != 0)
            for (t = 1; t < n; ++t) c[t] += iv->delta * c[t - 1];
        if (iv->deltas != 0)
            for (t = freq; t < n; ++t) c[t] += iv->deltas * c[t - freq];
        if (iv->d1ds) {
            for (t = n - 1; t >= 0; --t)
                c[t] = c[t] - (t >= 1 ? c[t - 1] : 0) - (t >= freq ? c[t - freq] : 0) + (t >= freq + 1 ? c[t - freq - 1] : 0);
        }
        kind[nc] = 2; idx[nc] = iv->effect; ++nc;
    }
    for (j = 0; j < g_ncal; ++j) {
        double *c = X + nc * n;
        for (t = 0; t < n && t < g_callen; ++t) c[t] = g_cal[j][t];
        kind[nc] = 2; idx[nc] = R_CALENDAR; ++nc;
    }
    for (j = 0; j < g_nvar; ++j) {
        double *c = X + nc * n;
        for (t = 0; t < n && t < g_var[j].len; ++t) c[t] = isnan(g_var[j].data[t]) ? 0 : g_var[j].data[t];
        kind[nc] = 2; idx[nc] = g_var[j].effect; ++nc;
    }
    if (nc >= n - 1) {
        free(x); free(y); free(X); free(kind); free(idx);
        snprintf(g_err, sizeof g_err, "Too many regression variables (%d) for %d observations", nc - 1, n);
        return 0;
    }
    b = (double *)xrealloc(NULL, sizeof(double) * nc);
    ts = (double *)xrealloc(NULL, sizeof(double) * nc);
    fit = (double *)xrealloc(NULL, sizeof(double) * n);
    ols(y, X, n, nc, b, ts, fit);

    /* regression effects (transformed scale) by component; the constant stays in the series */
    for (k = 0; k < NREGEFFECT; ++k) {
        eff[k] = (double *)xrealloc(NULL, sizeof(double) * n);
        oeff[k] = (double *)xrealloc(NULL, sizeof(double) * n);
        memset(eff[k], 0, sizeof(double) * n);
        memset(oeff[k], 0, sizeof(double) * n);
    }
    ceff = (double *)xrealloc(NULL, sizeof(double) * n);
    memset(ceff, 0, sizeof(double) * n);
    for (j = 1; j < nc; ++j) {
        int e;
        if (kind[j] == 1) {
            switch (g_out[idx[j]].code) {
            case O_LS: e = R_TREND; break;
            case O_SO: e = R_SEASONAL; break;
            default: e = R_IRREGULAR; break;
            }
            for (t = 0; t < n; ++t) oeff[e][t] += b[j] * X[j * n + t];
        } else {
            e = idx[j];
            if (e < 0 || e >= NREGEFFECT) e = R_SEPARATE;
            for (t = 0; t < n; ++t) eff[e][t] += b[j] * X[j * n + t];
        }
    }
    for (t = 0; t < n; ++t) ceff[t] = fit[t] - b[0];
    lin = (double *)xrealloc(NULL, sizeof(double) * n);
    linl = (double *)xrealloc(NULL, sizeof(double) * n);
    for (t = 0; t < n; ++t) {
        lin[t] = y[t] - ceff[t];
        linl[t] = logt ? exp(lin[t]) : lin[t];
    }

    /* decomposition of the linearised series */
    T = (double *)xrealloc(NULL, sizeof(double) * n);
    S = (double *)xrealloc(NULL, sizeof(double) * n);
    I = (double *)xrealloc(NULL, sizeof(double) * n);
    decompose(linl, n, freq, g_period, logt, T, S, I);

    /* ARIMA model of the specification */
    phi = (double *)xrealloc(NULL, sizeof(double) * (np + 1));
    th = (double *)xrealloc(NULL, sizeof(double) * (nq + 1));
    bphi = (double *)xrealloc(NULL, sizeof(double) * (nbp * freq + 1));
    bth = (double *)xrealloc(NULL, sizeof(double) * (nbq * freq + 1));
    phi[0] = th[0] = bphi[0] = bth[0] = 1;
    for (i = 1; i <= np; ++i) phi[i] = coef(PS_PHI, i - 1, -0.1);
    for (i = 1; i <= nq; ++i) th[i] = coef(PS_TH, i - 1, -0.2);
    for (i = 1; i <= nbp * freq; ++i) bphi[i] = i % freq == 0 ? coef(PS_BPHI, i / freq - 1, -0.1) : 0;
    for (i = 1; i <= nbq * freq; ++i) bth[i] = i % freq == 0 ? coef(PS_BTH, i / freq - 1, -0.2) : 0;
    arp = (double *)xrealloc(NULL, sizeof(double) * (ar + 1));
    map = (double *)xrealloc(NULL, sizeof(double) * (ma + 1));
    polymul(phi, np, bphi, nbp * freq, arp);
    polymul(th, nq, bth, nbq * freq, map);

    /* differenced linearised series, mean and residuals (conditional recursion) */
    w = (double *)xrealloc(NULL, sizeof(double) * n);
    memcpy(w, lin, sizeof(double) * n);
    difference(w, n, nd, nbd, freq, &mu, &sd);
    if (!g_ip[P_IMEAN]) mu = 0;
    r0 = ar;
    nres = m - r0;
    a = (double *)xrealloc(NULL, sizeof(double) * nres);
    for (t = r0; t < m; ++t) {
        double e = 0;
        for (j = 0; j <= ar; ++j) e += arp[j] * (w[t - j] - mu);
        for (j = 1; j <= ma; ++j) if (t - j >= r0) e -= map[j] * a[t - j - r0];
        a[t - r0] = e;
    }
    npar = np + nq + nbp + nbq + (g_ip[P_IMEAN] ? 1 : 0);
    for (t = 0; t < nres; ++t) ss += a[t] * a[t];
    sig2 = ss / nres;
    rse = sqrt(ss / (nres - npar > 0 ? nres - npar : 1));
    for (t = 0; t < nres; ++t) { double u = a[t] / sqrt(sig2); m3 += u * u * u; m4 += u * u * u * u; }
    m3 /= nres; m4 /= nres;
    runs = nres > 0 ? 1 : 0;
    for (t = 1; t < nres; ++t) if ((a[t] >= 0) != (a[t - 1] >= 0)) ++runs;

    /* ---- results */
    send1(E_LOG, logt ? 0 : 1);
    send(E_RES, a, nres);
    send1(E_RESSE, rse);
    send1(E_BIC, log(sig2) + npar * log((double)nres) / nres);
    send1(E_QVAL, ljungbox(a, nres, 1, 1, 2 * freq, 0));
    send1(E_QVAL2, ljungbox(a, nres, 1, 1, 2 * freq, 1));
    send1(E_QS, freq > 1 ? ljungbox(a, nres, freq, freq, 2, 0) : 0);
    send1(E_NTEST, nres / 6.0 * (m3 * m3 + (m4 - 3) * (m4 - 3) / 4));
    send1(E_SKEW, m3);
    send1(E_KURT, m4);
    send1(E_RUNS, runs);

    send1(E_D, nd);
    send1(E_BD, nbd);
    buf = (double *)xrealloc(NULL, sizeof(double) * (n + ar + ma + nc + 4));
    if (np > 0) send(E_PHI, phi + 1, np);
    if (nq > 0) send(E_TH, th + 1, nq);
    if (nbp > 0) { for (i = 0; i < nbp; ++i) buf[i] = bphi[(i + 1) * freq]; send(E_BPHI, buf, nbp); }
    if (nbq > 0) { for (i = 0; i < nbq; ++i) buf[i] = bth[(i + 1) * freq]; send(E_BTH, buf, nbq); }
    send1(E_MEAN, g_ip[P_IMEAN] ? 1 : 0);
    if (g_ip[P_IMEAN]) {
        send1(E_MU, mu);
        send1(E_TMU, sd > 0 ? mu / (sd / sqrt((double)m)) : 0);
    }

    /* fixed outliers (sent as outliers) with their coefficients */
    ntot = 0;
    for (j = 1; j < nc; ++j) if (kind[j] == 1) ++ntot;
    send1(E_NOUTLIERS, ntot);
    if (ntot > 0) {
        for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 1) buf[k++] = g_out[idx[j]].pos + 1;
        send(E_OUTPOS, buf, ntot);
        for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 1) buf[k++] = g_out[idx[j]].code;
        send(E_OUTTYPE, buf, ntot);
        for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 1) buf[k++] = b[j];
        send(E_OUTVAL, buf, ntot);
        for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 1) buf[k++] = ts[j];
        send(E_OUTTSTAT, buf, ntot);
    }
    /* the other regressors, in the order interventions, calendar, variables */
    for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 2) buf[k++] = b[j];
    if (k > 0) {
        send(E_REGSVAL, buf, k);
        for (j = 1, k = 0; j < nc; ++j) if (kind[j] == 2) buf[k++] = ts[j];
        send(E_REGSTVAL, buf, k);
    }
    send1(E_NTD, 0);
    send1(E_NEASTER, 0);

    /* missing values */
    for (t = 0; t < n; ++t) { mi += logt ? log(I[t]) : I[t]; }
    mi /= n;
    for (t = 0; t < n; ++t) { double u = (logt ? log(I[t]) : I[t]) - mi; vi += u * u; }
    vi /= n;
    if (nmiss > 0) {
        for (t = 0, k = 0; t < n; ++t) if (isnan(g_x[t])) buf[k++] = t + 1;
        send(E_INTERPPOS, buf, nmiss);
        for (t = 0, k = 0; t < n; ++t) if (isnan(g_x[t])) buf[k++] = y[t];
        send(E_RINTERPVAL, buf, nmiss);
        for (k = 0; k < nmiss; ++k) buf[k] = sqrt(vi);
        send(E_RINTERPSE, buf, nmiss);
    }

    /* pre-adjustment series, in levels (factors under log) */
#define LEVEL(v) (logt ? exp(v) : (v))
    for (t = 0; t < n; ++t) buf[t] = linl[t];
    send(E_LIN, buf, n);
    send(E_INTERPSERIES, x, n);
    if (ntot > 0) {
        for (t = 0; t < n; ++t) buf[t] = LEVEL(oeff[R_TREND][t]);
        send(E_OUTTREND, buf, n);
        for (t = 0; t < n; ++t) buf[t] = LEVEL(oeff[R_SEASONAL][t]);
        send(E_OUTSEAS, buf, n);
        for (t = 0; t < n; ++t) buf[t] = LEVEL(oeff[R_IRREGULAR][t]);
        send(E_OUTIRR, buf, n);
        for (t = 0; t < n; ++t) buf[t] = LEVEL(oeff[R_TREND][t] + oeff[R_SEASONAL][t] + oeff[R_IRREGULAR][t]);
        send(E_OUTSERIES, buf, n);
    }
    {
        static const int codes[NREGEFFECT] = { E_SEPREG, E_TRENDREG, E_SEASREG, E_IRRREG, E_SAREG, E_CYCLEREG, E_CALSERIES };
        for (k = 0; k < NREGEFFECT; ++k) {
            int used = 0;
            for (j = 1; j < nc; ++j) if (kind[j] == 2 && (idx[j] == k || (k == R_SEPARATE && (idx[j] < 0 || idx[j] >= NREGEFFECT)))) used = 1;
            if (!used) continue;
            for (t = 0; t < n; ++t) buf[t] = LEVEL(eff[k][t]);
            send(codes[k], buf, n);
            if (k == R_CALENDAR) send(E_TDSERIES, buf, n);
        }
    }

    if (all) {
        double pc = logt ? 100 : 1;
        /* SEATS: the model (polynomials with their leading 1, seasonal ones at full lag) */
        send1(E_SEATSD, nd);
        send1(E_SEATSBD, nbd);
        send(E_SEATSPHI, phi, np + 1);
        send(E_SEATSTH, th, nq + 1);
        send(E_SEATSBPHI, bphi, nbp * freq + 1);
        send(E_SEATSBTH, bth, nbq * freq + 1);
        send1(E_SEATSMEAN, g_ip[P_IMEAN] ? 1 : 0);
        send1(E_SEATSSTDERR, rse);
        /* the irregular is white noise with the variance of the irregular found */
        send1(E_IRRVAR, vi);
        /* stochastic components (of the linearised series) */
        send(E_STOCHTREND, T, n);
        for (t = 0; t < n; ++t) buf[t] = S[t] * pc;
        send(E_STOCHSEAS, buf, n);
        for (t = 0; t < n; ++t) buf[t] = logt ? linl[t] / S[t] : linl[t] - S[t];
        send(E_STOCHSA, buf, n);
        for (t = 0; t < n; ++t) buf[t] = I[t] * pc;
        send(E_STOCHIRR, buf, n);
        /* final components: the regression effects go to the component they belong to */
        for (t = 0; t < n; ++t) {
            double et = eff[R_TREND][t] + oeff[R_TREND][t];
            buf[t] = logt ? T[t] * exp(et) : T[t] + et;
        }
        send(E_FINALTREND, buf, n);
        for (t = 0; t < n; ++t) {
            double es = eff[R_SEASONAL][t] + eff[R_CALENDAR][t] + oeff[R_SEASONAL][t];
            buf[t] = logt ? S[t] * exp(es) * pc : S[t] + es;
        }
        send(E_FINALSEAS, buf, n);
        for (t = 0; t < n; ++t) {
            double ei = eff[R_IRREGULAR][t] + eff[R_SA][t] + eff[R_SEPARATE][t] + eff[R_CYCLE][t] + oeff[R_IRREGULAR][t];
            buf[t] = logt ? I[t] * exp(ei) * pc : I[t] + ei;
        }
        send(E_FINALIRR, buf, n);
        for (t = 0; t < n; ++t) {
            double es = eff[R_SEASONAL][t] + eff[R_CALENDAR][t] + oeff[R_SEASONAL][t];
            buf[t] = logt ? x[t] / (S[t] * exp(es)) : x[t] - S[t] - es;
        }
        send(E_FINALSA, buf, n);
    }
#undef LEVEL

    free(x); free(y); free(X); free(kind); free(idx); free(b); free(ts); free(fit);
    for (k = 0; k < NREGEFFECT; ++k) { free(eff[k]); free(oeff[k]); }
    free(ceff); free(lin); free(linl); free(T); free(S); free(I);
    free(phi); free(th); free(bphi); free(bth); free(arp); free(map);
    free(w); free(a); free(buf);
    return 1;
}

int CRun(void)
{
    return run(1);
}

int CPreprocess(void)
{
    return run(0);
}
