/*
 * cx12lib.c - plain stand-in for the native X-12 engine cx12lib.dll (also imported as CX12Lib.dll).
 *
 * It answers the calls of the managed bridge in CylaTec/src/SeasonalAdjustment/X12/C2Net:
 *  - Monitor.cs (Cdecl):
 *     int    CStart(int length)          starts a session (0: error, see CError)
 *     void   SetSeriesStart(int freq, int year, int period)      period: 0-based position in the year
 *     void   SetSeriesData(double* data, int length)              NaN marks a missing value
 *     int    CRun(int preprocess)        runs (with the regARIMA part when preprocess != 0); 0 on error
 *     sbyte* CError()                    text of the last error
 *     int    CEnd()                      ends the session
 *  - registration of the managed callbacks (StdCall, the same as Cdecl on x86-64), kept for the
 *    whole process: the engine pulls its settings through them during CRun
 *     GETPRIADJcb, GETBOXCOXcb (TransformSpec.cs), GETX11PARAMcb (X11Spec.cs), GETARMAPARAMcb
 *     (ArimaSpec.cs), GETAUTOMDLPARAMcb (AutoModelSpec.cs), GETFORECASTPARAMcb (ForecastSpec.cs),
 *     GETTESTMPARAMcb (EstimateSpec.cs), GETOTLRMPARAMcb (OutlierSpec.cs), GETREGPARAMcb,
 *     GETREGPRETESTcb, GETOUTLSTRcb, GETUSRSTRcb, GETTDSTRcb, GETLOMSTRcb, GETFSESTRcb
 *     (RegressionSpec.cs);
 *     and hands its results back through the ones of Results.cs: LSDEMETRAcb (series tables,
 *     buffer indexed from the first period of the first year), TODEMETRAcb (double results) and
 *     TODEMETRAIcb (integer results), with the codes of the enum X12Code and of the table
 *     dictionary of Results.cs.
 *
 * Method (plain, no model identification, no estimation, no outlier search, no tests, no
 * engine-made calendar regressors nor length-of-period prior adjustment):
 *  - transformation (GETBOXCOX): function 1 = log, 4 = none, 5 = Box-Cox (log when lambda is 0),
 *    0 = auto (log when the series is positive); not set: log when the X-11 mode is
 *    multiplicative or log-additive;
 *  - missing values are filled by linear interpolation between their neighbours;
 *  - with preprocessing, regression: ordinary least squares (Householder QR) of the (transformed)
 *    series on a constant and the regressors handed over (the prespecified outliers AO, LS, TC,
 *    SO and ramps of GETOUTLSTR, the user regressors of GETREGPARAM); ARIMA: the model and
 *    coefficients of GETARMAPARAM, or the airline model (0 1 1)(0 1 1), undefined coefficients
 *    at the starting value 0.1; the mean of the differenced series when the mean is asked for;
 *  - decomposition (X-11 mode of GETX11PARAM: multiplicative, additive or log-additive) of the
 *    series less (divided by) the regression effects: centred moving-average trend (2 x freq for
 *    an even frequency, freq terms for an odd one; at the ends the weights that fall inside the
 *    series, renormalised), seasonal factors as the means per period of the detrended series
 *    (normalised to sum 0, or to mean 1 when multiplicative), irregular as the rest; the
 *    regression effects go back into the final tables: AO, TC and user regressors into the
 *    irregular (D13), LS and ramps into the trend (D12), SO, seasonal and holiday regressors
 *    into the combined seasonal factors (D16); D11 is the series less (divided by) D16;
 *  - no extreme values: the C tables repeat the plain decomposition of B1 (weights C17 of 1) and
 *    the E tables (E1, E2, E3) equal the original series, D11 and D13;
 *  - forecasts (A1a, and the next year of D10 and D16): the last trend growth per period carried
 *    forward, with the seasonal factors of the period.
 * The numeric routines it shares with ctrslib.c (interpolation, differencing, trend, seasonal
 * means, least squares) are in plain.c.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include "plain.h"

/* X12Code values (X12/X12Code.cs) */
enum { PDTRAN = 2, PDMEAN = 3, PDOTLR = 6, PDOTHR = 8, PDARMA = 9, PDXFLT = 11, PDIOTL = 20, PDIMDL = 22 };
/* table codes of the dictionary of Results.cs */
enum { T_A1 = 1002, T_A1A = 123, T_B1 = 1010, T_D8 = 1116, T_D10 = 1125, T_D11 = 1132, T_D12 = 1135,
       T_D13 = 1141, T_D16 = 1150, T_C1 = 1087, T_C10 = 1124, T_C11 = 1131, T_C13 = 1140, T_C17 = 1145,
       T_C20 = 1147, T_E1 = 1089, T_E2 = 1094, T_E3 = 1096 };
/* C2Net.OutlierType */
enum { O_AO = 1, O_LS = 2, O_TC = 3, O_SO = 4, O_RP = 5 };
/* UserType (X12/X12Enums.cs) */
enum { U_AO = 13, U_LS = 14, U_USERHOLIDAY = 27, U_SEASONAL = 38, U_TC = 39 };
/* BaseSpec constants */
#define NOVALUE (-99999.0)
#define DNOTST (-999.0)
#define NOTSET (-32767)
#define PLEN 720
#define PUREG 52

typedef void (*priadj_fn)(int *Priadj);
typedef void (*boxcox_fn)(double *X12Lam, int *Fcntyp);
typedef void (*x11_fn)(int *Muladd, int *Psuadd, double *Sigml, double *Sigmu, int *Lterm, int *Lter,
                       int *Ktcopt, unsigned short *Ttlvec, int len_Ttlvec, int *Notc, int *Kfulsm,
                       int *Imad, int *Savfct, double *Tic, int *Ksdev, int *Keastr, double *Thtapr,
                       int *Finhol, int *Finao, int *Finls, int *Fintc, int *Finusr, int *Shrtsf,
                       int *Csigvc, int *Prt1ps, int *Axsame, int *Noxfct, int *Tru7hn);
typedef void (*arma_fn)(double *Arimap, int *Arimaf, int *Arimal, int *Opr, int *Nopr, int *Mdl,
                        int *Nmdl, int *Mxarlg, int *Mxdflg, int *Mxmalg, int *Nnsedf, int *Nseadf,
                        int *Lseadf, signed char *Mdldsn, int mdldsnlen, int *Nmddcr,
                        signed char *Oprttl, int Oprttllen, int *Oprptr, int *Noprtl, int *Oprfac,
                        signed char *Mdlttl, int Mdlttl_len, int *Nmdlcr);
typedef void (*reg_fn)(int *imean, int *ioutl, int *itrad, int *ilom, int *ieast, int *idur,
                       double *rg, int *regfx, int *fse, int *labor, int *labordur, int *thank,
                       int *thankdur, int *Adjtd, int *Adjao, int *Adjls, int *Adjtc, int *Adjhol,
                       int *Adjsea, int *Adjusr, double *Tcalfa, double *Rgaicd, int *Nb,
                       int *CenterUser, double *Userx, int *Usertyp, int *Nrusrx, int *nbreg);
typedef void (*pretest_fn)(int *Itdtst, int *Leastr, int *LUser);
typedef void (*str_fn)(signed char *str, int len, int *i);
typedef void (*tdstr_fn)(signed char *str, int len, int *brcktfig, int *brcktnbr, int *slashes, int *rgchgdt, int *i);
typedef void (*lomstr_fn)(signed char *str, int len, int *slashes, int *rgchgdt, int *i);
typedef void (*testm_fn)(int *Mxitr, int *Mxnlit, double *X12Tol, int *Lextar, int *Lextma, int *Outest);
typedef void (*otlr_fn)(int *Ltstao, int *Ltstls, int *Ltsttc, int *Ladd1, double *Critvl, int *Lsrun,
                        int *Begtst, int *Endtst, int *f_int2, double *x12Tcalfa);
typedef void (*automdl_fn)(int *Lautom, int *Diffam, int *Exdiff, int *Maxord, double *Cancel,
                           double *Ub1lim, double *Ub2lim, double *Ubfin, double *Tsig, double *Pcr,
                           int *Laccdf, int *Hrinit, int *Lmixmd, int *Lchkmu);
typedef void (*fcst_fn)(int *Nfcst, int *Nbcst);
typedef void (*todemetra_fn)(double *buffer, int size, int code);
typedef void (*todemetrai_fn)(int *buffer, int size, int code);
typedef void (*lsdemetra_fn)(double *buffer, int beg, int end, int code);

static priadj_fn cb_priadj;
static boxcox_fn cb_boxcox;
static x11_fn cb_x11;
static arma_fn cb_arma;
static reg_fn cb_reg;
static pretest_fn cb_pretest;
static str_fn cb_outlstr, cb_usrstr;
static tdstr_fn cb_tdstr, cb_fsestr;
static lomstr_fn cb_lomstr;
static testm_fn cb_testm;
static otlr_fn cb_otlr;
static automdl_fn cb_automdl;
static fcst_fn cb_fcst;
static todemetra_fn cb_todemetra;
static todemetrai_fn cb_todemetrai;
static lsdemetra_fn cb_lsdemetra;

void GETPRIADJcb(priadj_fn fn) { cb_priadj = fn; }
void GETBOXCOXcb(boxcox_fn fn) { cb_boxcox = fn; }
void GETX11PARAMcb(x11_fn fn) { cb_x11 = fn; }
void GETARMAPARAMcb(arma_fn fn) { cb_arma = fn; }
void GETREGPARAMcb(reg_fn fn) { cb_reg = fn; }
void GETREGPRETESTcb(pretest_fn fn) { cb_pretest = fn; }
void GETOUTLSTRcb(str_fn fn) { cb_outlstr = fn; }
void GETUSRSTRcb(str_fn fn) { cb_usrstr = fn; }
void GETTDSTRcb(tdstr_fn fn) { cb_tdstr = fn; }
void GETFSESTRcb(tdstr_fn fn) { cb_fsestr = fn; }
void GETLOMSTRcb(lomstr_fn fn) { cb_lomstr = fn; }
void GETTESTMPARAMcb(testm_fn fn) { cb_testm = fn; }
void GETOTLRMPARAMcb(otlr_fn fn) { cb_otlr = fn; }
void GETAUTOMDLPARAMcb(automdl_fn fn) { cb_automdl = fn; }
void GETFORECASTPARAMcb(fcst_fn fn) { cb_fcst = fn; }
void TODEMETRAcb(todemetra_fn fn) { cb_todemetra = fn; }
void TODEMETRAIcb(todemetrai_fn fn) { cb_todemetrai = fn; }
void LSDEMETRAcb(lsdemetra_fn fn) { cb_lsdemetra = fn; }

static void *zalloc(size_t sz)
{
    void *p = calloc(1, sz > 0 ? sz : 1);
    if (p == NULL) abort();
    return p;
}

int CStart(int length)
{
    return start_series(length);
}

int CEnd(void)
{
    free(g_x); g_x = NULL; g_n = 0;
    return 1;
}

/* ---------------------------------------------------------------- settings of the run */

/* Position (0-based, from the first observation) of "yyyy.p" (p 1-based); *ok = 0 when unreadable. */
static int parse_period(const char *s, const char **end, int *ok)
{
    char *e;
    long year, per;
    *ok = 0;
    year = strtol(s, &e, 10);
    if (e == s || *e != '.') return 0;
    s = e + 1;
    per = strtol(s, &e, 10);
    if (e == s) return 0;
    *end = e;
    *ok = 1;
    return (int)((year - g_year) * g_freq + (per - 1) - g_period);
}

typedef struct { int type, pos, pos2; } x12out_t;

/* Reads an outlier code such as "AO2001.3" or a ramp "rp2001.3-2002.1". */
static int parse_outlier(const char *s, x12out_t *o)
{
    char t0, t1;
    const char *e = s;
    int ok;
    while (*s == ' ') ++s;
    t0 = (char)tolower((unsigned char)s[0]);
    t1 = s[0] ? (char)tolower((unsigned char)s[1]) : 0;
    if (t0 == 'a' && t1 == 'o') o->type = O_AO;
    else if (t0 == 'l' && t1 == 's') o->type = O_LS;
    else if (t0 == 't' && t1 == 'c') o->type = O_TC;
    else if (t0 == 's' && t1 == 'o') o->type = O_SO;
    else if (t0 == 'r' && t1 == 'p') o->type = O_RP;
    else return 0;
    o->pos = parse_period(s + 2, &e, &ok);
    if (!ok) return 0;
    o->pos2 = o->pos;
    if (o->type == O_RP) {
        if (*e != '-') return 0;
        o->pos2 = parse_period(e + 1, &e, &ok);
        if (!ok || o->pos2 <= o->pos) return 0;
    }
    return 1;
}

static int starts_with(const signed char *s, int len, const char *p)
{
    int i, l = (int)strlen(p);
    if (len < l) return 0;
    for (i = 0; i < l; ++i) if (s[i] != p[i]) return 0;
    return 1;
}

static int contains(const signed char *s, int len, const char *p)
{
    int i, l = (int)strlen(p);
    for (i = 0; i + l <= len; ++i) if (starts_with(s + i, len - i, p)) return 1;
    return 0;
}

/* ARIMA model: orders and the (X-12 sign) coefficients of each operator */
typedef struct {
    int p, d, q, bp, bd, bq;
    double phi[PUREG], bphi[PUREG], th[PUREG], bth[PUREG];
} x12arima_t;

static void set_default_arima(x12arima_t *m)
{
    int i;
    memset(m, 0, sizeof *m);
    m->d = 1; m->q = 1; m->bd = 1; m->bq = 1;
    for (i = 0; i < PUREG; ++i) m->phi[i] = m->bphi[i] = m->th[i] = m->bth[i] = 0.1;
}

static void get_arima(x12arima_t *m)
{
    enum { NA = 4 * PUREG, NT = 2048 };
    double *arimap = (double *)zalloc(sizeof(double) * NA);
    int *arimaf = (int *)zalloc(sizeof(int) * NA), *arimal = (int *)zalloc(sizeof(int) * NA);
    int *opr = (int *)zalloc(sizeof(int) * NA), *oprptr = (int *)zalloc(sizeof(int) * NA), *oprfac = (int *)zalloc(sizeof(int) * NA);
    int mdl[NA], nopr = 0, nmdl = 0, mxarlg = 0, mxdflg = 0, mxmalg = 0, nnsedf = 0, nseadf = 0, lseadf = 0;
    int nmddcr = 0, noprtl = 0, nmdlcr = 0, k;
    signed char *mdldsn = (signed char *)zalloc(NT), *oprttl = (signed char *)zalloc(NT), *mdlttl = (signed char *)zalloc(NT);
    set_default_arima(m);
    memset(mdl, 0, sizeof mdl);
    if (cb_arma != NULL)
        cb_arma(arimap, arimaf, arimal, opr, &nopr, mdl, &nmdl, &mxarlg, &mxdflg, &mxmalg, &nnsedf, &nseadf,
                &lseadf, mdldsn, NT - 1, &nmddcr, oprttl, NT - 1, oprptr, &noprtl, oprfac, mdlttl, NT - 1, &nmdlcr);
    if (nmdl > 0 && nopr >= 1 && nopr < NA) {
        m->p = m->d = m->q = m->bp = m->bd = m->bq = 0;
        /* operators in order; each has its coefficients from Opr[k] (1-based) and its title from Oprptr[k] */
        for (k = 0; k < nopr - 1; ++k) {
            int ord = opr[k + 1] - opr[k], beg = opr[k] - 1, j;
            int tb = oprptr[k] - 1, te = oprptr[k + 1] - 1;
            int seas, diff, isar;
            const signed char *title;
            if (ord <= 0 || beg < 0 || beg + ord > NA || tb < 0 || te <= tb || te > NT) continue;
            title = oprttl + tb;
            seas = starts_with(title, te - tb, "Seasonal");
            diff = contains(title, te - tb, "Difference");
            isar = contains(title, te - tb, "AR");
            if (diff) {
                if (seas) m->bd += ord; else m->d += ord;
                continue;
            }
            for (j = 0; j < ord && j < PUREG; ++j) {
                /* undefined coefficients (0, not fixed) start at 0.1 */
                double v = (arimap[beg + j] == 0 && !arimaf[beg + j]) ? 0.1 : arimap[beg + j];
                if (isar) { if (seas) m->bphi[j] = v; else m->phi[j] = v; }
                else { if (seas) m->bth[j] = v; else m->th[j] = v; }
            }
            if (isar) { if (seas) m->bp = ord; else m->p = ord; }
            else { if (seas) m->bq = ord; else m->q = ord; }
        }
        /* the differencing orders as the engine counts them */
        if (nnsedf > 0) m->d = nnsedf;
        if (nseadf > 0) m->bd = nseadf;
    }
    free(arimap); free(arimaf); free(arimal); free(opr); free(oprptr); free(oprfac);
    free(mdldsn); free(oprttl); free(mdlttl);
}

static void send_d(double *buf, int size, int code)
{
    if (cb_todemetra != NULL) cb_todemetra(buf, size, code);
}

static void send_i(int *buf, int size, int code)
{
    if (cb_todemetrai != NULL) cb_todemetrai(buf, size, code);
}

/* series table: buffer indexed from the first period of the first year */
static void send_ts(double *buf, int beg, int end, int code)
{
    if (cb_lsdemetra != NULL) cb_lsdemetra(buf, beg, end, code);
}

/* ---------------------------------------------------------------- the run */

int CRun(int preprocess)
{
    int n = g_n, freq = g_freq, i, j, t, nmiss = 0, logt, mul, nc, nout = 0, nusr = 0, nfcst, nbcst;
    int priadj = 0, fcntyp = NOTSET, muladd = NOTSET, imean = 0;
    double lam = DNOTST;
    double *x, *y, *X = NULL, *b = NULL, *ts = NULL, *fit = NULL, *userx = NULL, *buf;
    double *et, *es, *ei, *lin, *B1, *T, *S, *I, *D12, *D16;
    int *kind = NULL, *usertyp = NULL, nrusrx = 0, nbreg = 0;
    x12out_t *outs = NULL;
    x12arima_t arima;
    int off = g_period, blen;

    if (!check_series(2, "X-11 needs a seasonal series (frequency %d)")) return 0;
    for (i = 0; i < n; ++i) if (isnan(g_x[i])) ++nmiss;
    if (nmiss == n) {
        snprintf(g_err, sizeof g_err, "No observation in the series");
        return 0;
    }

    /* settings, pulled from the managed specification */
    if (cb_priadj != NULL) cb_priadj(&priadj);
    if (cb_boxcox != NULL) cb_boxcox(&lam, &fcntyp);
    {
        int psuadd = 0, lterm = 0, lter[PUREG], ktcopt = 0, notc = 0, kfulsm = 0, imad = 0, savfct = 0, ksdev = 0;
        int keastr = 0, finhol = 0, finao = 0, finls = 0, fintc = 0, finusr = 0, shrtsf = 0, csigvc = 0;
        int prt1ps = 0, axsame = 0, noxfct = 0, tru7hn = 0;
        double sigml = 1.5, sigmu = 2.5, tic = 0, thtapr = 0;
        unsigned short ttlvec[PLEN];
        memset(lter, 0, sizeof lter); memset(ttlvec, 0, sizeof ttlvec);
        if (cb_x11 != NULL)
            cb_x11(&muladd, &psuadd, &sigml, &sigmu, &lterm, lter, &ktcopt, ttlvec, PLEN - 1, &notc, &kfulsm, &imad,
                   &savfct, &tic, &ksdev, &keastr, &thtapr, &finhol, &finao, &finls, &fintc, &finusr, &shrtsf,
                   &csigvc, &prt1ps, &axsame, &noxfct, &tru7hn);
    }
    nfcst = freq; nbcst = 0;
    if (cb_fcst != NULL) cb_fcst(&nfcst, &nbcst);
    if (nfcst < 0) nfcst = 0;
    if (preprocess) {
        int lautom = 0, diffam[2] = { NOTSET, NOTSET }, exdiff = 0, maxord[2] = { NOTSET, NOTSET };
        int laccdf = 0, hrinit = 0, lmixmd = 0, lchkmu = 0, mxitr = 0, mxnlit = 0, lextar = 0, lextma = 0, outest = 0;
        int ltstao = 0, ltstls = 0, ltsttc = 0, ladd1 = 0, lsrun = 0, begtst[2] = { 0, 0 }, endtst[2] = { 0, 0 }, fint2 = 0;
        int itdtst = 0, leastr = 0, luser = 0;
        double cancel = 0, ub1 = 0, ub2 = 0, ubfin = 0, tsig = 0, pcr = 0, tol = 0, critvl[3] = { 0, 0, 0 }, tcalfa = 0;
        /* read, but no model search, no outlier search and no pretest are made */
        if (cb_automdl != NULL)
            cb_automdl(&lautom, diffam, &exdiff, maxord, &cancel, &ub1, &ub2, &ubfin, &tsig, &pcr, &laccdf, &hrinit, &lmixmd, &lchkmu);
        if (cb_testm != NULL) cb_testm(&mxitr, &mxnlit, &tol, &lextar, &lextma, &outest);
        if (cb_otlr != NULL) cb_otlr(&ltstao, &ltstls, &ltsttc, &ladd1, critvl, &lsrun, begtst, endtst, &fint2, &tcalfa);
        if (cb_pretest != NULL) cb_pretest(&itdtst, &leastr, &luser);
    }

    /* transformation and decomposition mode */
    if (fcntyp == 1) logt = 1;
    else if (fcntyp == 5) {
        if (lam != 0) {
            snprintf(g_err, sizeof g_err, "Box-Cox transformation with lambda %g is not available", lam);
            return 0;
        }
        logt = 1;
    } else if (fcntyp == 0) {
        logt = 1;
        for (i = 0; i < n; ++i) if (!isnan(g_x[i]) && g_x[i] <= 0) { logt = 0; break; }
    } else if (fcntyp == NOTSET) logt = muladd == 0 || muladd == 2;
    else logt = 0;
    mul = muladd == NOTSET ? logt : (muladd == 0 || muladd == 2);
    if (logt || mul) {
        for (i = 0; i < n; ++i)
            if (!isnan(g_x[i]) && g_x[i] <= 0) {
                snprintf(g_err, sizeof g_err, "%s of a series with non positive values",
                         logt ? "Log transformation" : "Multiplicative decomposition");
                return 0;
            }
    }

    /* missing values, filled by linear interpolation */
    x = (double *)zalloc(sizeof(double) * n);
    interpolate(g_x, n, x);
    y = (double *)zalloc(sizeof(double) * n);
    for (i = 0; i < n; ++i) y[i] = logt ? log(x[i]) : x[i];

    /* regression variables handed over */
    if (preprocess) {
        int ioutl = 0, itrad = 0, ilom = 0, ieast = 0, idur = 0, regfx[4 * PUREG], fse = 0, labor = 0, labordur = 0;
        int thank = 0, thankdur = 0, adj[7] = { 0, 0, 0, 0, 0, 0, 0 }, nb = 0, center = 0;
        double rg[4 * PUREG], tcalfa = 0.7, rgaicd[4 * PUREG];
        int ulen = (n + 2 * freq + PLEN) * PUREG; /* room for PUREG regressors over the series and its forecasts */
        memset(regfx, 0, sizeof regfx); memset(rg, 0, sizeof rg); memset(rgaicd, 0, sizeof rgaicd);
        userx = (double *)zalloc(sizeof(double) * ulen);
        usertyp = (int *)zalloc(sizeof(int) * (n + 2 * freq + PLEN));
        if (cb_reg != NULL)
            cb_reg(&imean, &ioutl, &itrad, &ilom, &ieast, &idur, rg, regfx, &fse, &labor, &labordur, &thank, &thankdur,
                   &adj[0], &adj[1], &adj[2], &adj[3], &adj[4], &adj[5], &adj[6], &tcalfa, rgaicd, &nb, &center,
                   userx, usertyp, &nrusrx, &nbreg);
        if (nbreg < 0 || nrusrx < 0) { nbreg = 0; nrusrx = 0; }
        if (nbreg > PUREG || (long)nrusrx * nbreg > ulen) {
            free(x); free(y); free(userx); free(usertyp);
            snprintf(g_err, sizeof g_err, "Too many user regression variables (%d, at most %d)", nbreg, PUREG);
            return 0;
        }
        outs = (x12out_t *)zalloc(sizeof(x12out_t) * (ioutl > 0 ? ioutl : 1));
        for (i = 1; i <= ioutl && cb_outlstr != NULL; ++i) {
            signed char s[256];
            int ii = i;
            memset(s, 0, sizeof s);
            cb_outlstr(s, 255, &ii);
            if (parse_outlier((const char *)s, outs + nout) && outs[nout].pos < n && outs[nout].pos2 >= 0
                && (outs[nout].type == O_RP || outs[nout].pos >= 0))
                ++nout;
        }
        nusr = nbreg;
        get_arima(&arima);
    }

    /* least squares on a constant, the outliers and the user regressors */
    nc = 1 + nout + nusr;
    if (nc >= n - 1) {
        free(x); free(y); free(userx); free(usertyp); free(outs);
        snprintf(g_err, sizeof g_err, "Too many regression variables (%d) for %d observations", nc - 1, n);
        return 0;
    }
    X = (double *)zalloc(sizeof(double) * n * nc);
    kind = (int *)zalloc(sizeof(int) * nc);
    b = (double *)zalloc(sizeof(double) * nc);
    ts = (double *)zalloc(sizeof(double) * nc);
    fit = (double *)zalloc(sizeof(double) * n);
    et = (double *)zalloc(sizeof(double) * n);
    es = (double *)zalloc(sizeof(double) * n);
    ei = (double *)zalloc(sizeof(double) * n);
    for (t = 0; t < n; ++t) X[t] = 1;
    for (j = 0; j < nout; ++j) {
        double *c = X + (1 + j) * n;
        x12out_t *o = outs + j;
        for (t = 0; t < n; ++t) {
            switch (o->type) {
            case O_AO: c[t] = t == o->pos ? 1 : 0; break;
            case O_LS: c[t] = t < o->pos ? -1 : 0; break;
            case O_TC: c[t] = t < o->pos ? 0 : pow(0.7, t - o->pos); break;
            case O_SO: c[t] = t < o->pos ? 0 : ((t - o->pos) % freq == 0 ? 1 : -1.0 / (freq - 1)); break;
            case O_RP: c[t] = t <= o->pos ? -1 : (t >= o->pos2 ? 0 : (double)(t - o->pos2) / (o->pos2 - o->pos)); break;
            }
        }
        kind[1 + j] = o->type;
    }
    for (j = 0; j < nusr; ++j) {
        double *c = X + (1 + nout + j) * n;
        for (t = 0; t < n && t < nrusrx; ++t) c[t] = userx[t * nbreg + j];
        kind[1 + nout + j] = 100 + usertyp[j];
    }
    ols(y, X, n, nc, b, ts, fit);
    for (j = 1; j < nc; ++j) {
        double *e;
        switch (kind[j]) {
        case O_LS: case O_RP: case 100 + U_LS: e = et; break;
        case O_SO: case 100 + U_SEASONAL: case 100 + U_USERHOLIDAY: e = es; break;
        default: e = ei; break;
        }
        for (t = 0; t < n; ++t) e[t] += b[j] * X[j * n + t];
    }

    /* decomposition of the series less the regression effects (B1) */
    lin = (double *)zalloc(sizeof(double) * n);
    B1 = (double *)zalloc(sizeof(double) * n);
    T = (double *)zalloc(sizeof(double) * n);
    S = (double *)zalloc(sizeof(double) * n);
    I = (double *)zalloc(sizeof(double) * n);
    D12 = (double *)zalloc(sizeof(double) * n);
    D16 = (double *)zalloc(sizeof(double) * n);
    for (t = 0; t < n; ++t) {
        lin[t] = y[t] - (fit[t] - b[0]);
        B1[t] = logt ? exp(lin[t]) : lin[t];
    }
    if (mul) {
        for (t = 0; t < n; ++t)
            if (B1[t] <= 0) {
                free(x); free(y); free(userx); free(usertyp); free(outs); free(X); free(kind); free(b); free(ts);
                free(fit); free(et); free(es); free(ei); free(lin); free(B1); free(T); free(S); free(I); free(D12); free(D16);
                snprintf(g_err, sizeof g_err, "Multiplicative decomposition of a series with non positive values");
                return 0;
            }
    }
    decompose(B1, n, freq, g_period, mul, T, S, I);
    /* the effects go back to their component: as factors (mul) or level changes (add) */
    for (t = 0; t < n; ++t) {
        double ft, fs;
        if (logt) { ft = exp(et[t]); fs = exp(es[t]); }
        else { ft = 1 + et[t] / T[t]; fs = 1 + es[t] / T[t]; }
        if (mul) { D12[t] = T[t] * ft; D16[t] = S[t] * fs; }
        else if (logt) { D12[t] = T[t] + B1[t] * (ft - 1); D16[t] = S[t] + B1[t] * (fs - 1); }
        else { D12[t] = T[t] + et[t]; D16[t] = S[t] + es[t]; }
    }

    /* ---- results */
    blen = off + n + (nfcst > freq ? nfcst : freq) + 1;
    buf = (double *)zalloc(sizeof(double) * (blen > 3 * nc + 8 ? blen : 3 * nc + 8));
    {
        int tr = logt ? 1 : 0;
        send_i(&tr, 1, PDTRAN);
    }
    if (preprocess) {
        int ib[6 * 3 * PUREG], nib = 0, nb = 1, k, m, w0;
        double mu = 0, sd = 0, *w = (double *)zalloc(sizeof(double) * n);
        /* the model */
        if (arima.d > 0) { ib[nib++] = 3; ib[nib++] = 1; ib[nib++] = arima.d; }
        if (arima.bd > 0) { ib[nib++] = 3; ib[nib++] = freq; ib[nib++] = arima.bd * freq; }
        for (k = 1; k <= arima.p && k <= PUREG; ++k) { ib[nib++] = 1; ib[nib++] = 1; ib[nib++] = k; }
        for (k = 1; k <= arima.bp && k <= PUREG; ++k) { ib[nib++] = 1; ib[nib++] = freq; ib[nib++] = k * freq; }
        for (k = 1; k <= arima.q && k <= PUREG; ++k) { ib[nib++] = 2; ib[nib++] = 1; ib[nib++] = k; }
        for (k = 1; k <= arima.bq && k <= PUREG; ++k) { ib[nib++] = 2; ib[nib++] = freq; ib[nib++] = k * freq; }
        if (nib > 0) {
            double *ab = (double *)zalloc(sizeof(double) * (nib + 1));
            ab[0] = 0;
            for (k = 0; k < nib; k += 3) {
                int tp = ib[k], lagk = ib[k + 1], o = ib[k + 2] / ib[k + 1] - 1;
                double v = 0;
                if (tp == 1) v = lagk == 1 ? arima.phi[o] : arima.bphi[o];
                else if (tp == 2) v = lagk == 1 ? arima.th[o] : arima.bth[o];
                ab[nb++] = v; ab[nb++] = 0; ab[nb++] = 0; /* fixed or starting values: no standard error */
            }
            send_i(ib, nib, PDIMDL);
            send_d(ab, nb, PDARMA);
            free(ab);
        }
        /* the mean of the differenced linearised series */
        memcpy(w, lin, sizeof(double) * n);
        m = difference(w, n, arima.d, arima.bd, freq, &mu, &sd);
        if (imean) {
            double mb[2];
            mb[0] = mu; mb[1] = sd / sqrt((double)m);
            send_d(mb, 2, PDMEAN);
        }
        free(w);
        /* prespecified outliers and ramps, with their coefficients */
        if (nout > 0) {
            int *ob = (int *)zalloc(sizeof(int) * 4 * nout);
            for (j = 0; j < nout; ++j) {
                ob[4 * j] = outs[j].type; ob[4 * j + 1] = outs[j].pos + 1; ob[4 * j + 2] = outs[j].pos2 + 1; ob[4 * j + 3] = outs[j].pos + 1;
            }
            send_i(ob, 4 * nout, PDIOTL);
            free(ob);
            buf[0] = 1;
            for (j = 0, w0 = 1; j < nout; ++j) {
                buf[w0++] = b[1 + j]; buf[w0++] = ts[1 + j] != 0 ? b[1 + j] / ts[1 + j] : 0; buf[w0++] = ts[1 + j];
            }
            send_d(buf, w0, PDOTLR);
        }
        /* user regressors */
        if (nusr > 0) {
            buf[0] = 1;
            for (j = 0, w0 = 1; j < nusr; ++j) {
                int c = 1 + nout + j;
                buf[w0++] = b[c]; buf[w0++] = ts[c] != 0 ? b[c] / ts[c] : 0; buf[w0++] = ts[c];
            }
            send_d(buf, w0, PDOTHR);
        }
    }
    {
        /* length of the trend filter; the seasonal factors are stable means (no X-11 filter code) */
        int flt[2];
        flt[0] = freq % 2 == 0 ? freq + 1 : freq;
        flt[1] = 0;
        send_i(flt, 2, PDXFLT);
    }
    /* tables */
#define TABLE(code, expr) do { for (t = 0; t < n; ++t) buf[off + t] = (expr); send_ts(buf, off, off + n, code); } while (0)
    TABLE(T_A1, x[t]);
    TABLE(T_B1, B1[t]);
    TABLE(T_D8, mul ? B1[t] / T[t] : B1[t] - T[t]);
    /* the next year of seasonal factors follows the end of D10 and D16 */
    for (t = n; t < n + freq; ++t) buf[off + t] = S[t - freq];
    TABLE(T_D10, S[t]);
    for (t = n; t < n + freq; ++t) buf[off + t] = S[t - freq];
    TABLE(T_D16, D16[t]);
    TABLE(T_D11, mul ? x[t] / D16[t] : x[t] - D16[t]);
    TABLE(T_D12, D12[t]);
    TABLE(T_D13, mul ? x[t] / (D12[t] * D16[t]) : x[t] - D12[t] - D16[t]);
    /* C (second pass) and E (corrected for extremes) tables: the plain method finds no extreme values,
       so the weights are 1 and the tables are the plain decomposition's */
    TABLE(T_C1, B1[t]);
    TABLE(T_C10, S[t]);
    TABLE(T_C11, mul ? B1[t] / S[t] : B1[t] - S[t]);
    TABLE(T_C13, I[t]);
    TABLE(T_C17, 1.0);
    TABLE(T_C20, mul ? 1.0 : 0.0);
    TABLE(T_E1, x[t]);
    TABLE(T_E2, mul ? x[t] / D16[t] : x[t] - D16[t]);
    TABLE(T_E3, mul ? x[t] / (D12[t] * D16[t]) : x[t] - D12[t] - D16[t]);
#undef TABLE
    if (preprocess && nfcst > 0) {
        /* forecasts: the trend growth of the last year carried forward, with the seasonal factors */
        double g, tl = D12[n - 1];
        int h;
        if (mul && D12[n - 1 - freq] > 0 && tl > 0) g = pow(tl / D12[n - 1 - freq], 1.0 / freq);
        else g = (tl - D12[n - 1 - freq]) / freq;
        for (h = 1; h <= nfcst; ++h) {
            double sf = S[n - freq + (h - 1) % freq];
            double tf = mul ? tl * pow(g, h) : tl + h * g;
            buf[off + n + h - 1] = mul ? tf * sf : tf + sf;
        }
        send_ts(buf, off + n, off + n + nfcst, T_A1A);
    }

    free(x); free(y); free(userx); free(usertyp); free(outs); free(X); free(kind); free(b); free(ts);
    free(fit); free(et); free(es); free(ei); free(lin); free(B1); free(T); free(S); free(I); free(D12); free(D16);
    free(buf);
    return 1;
}
