/*
 * plain.c - shared numeric routines of the plain stand-ins of the native engines, compiled into
 * both libctrslib.so (ctrslib.c, TRAMO-SEATS) and libcx12lib.so (cx12lib.c, X-12), each with
 * its own copy: allocation, linear interpolation of missing values, differencing with the mean
 * of what is left, the centred moving-average trend, the decomposition by seasonal means, and
 * ordinary least squares by Householder QR; with them the series of a session, which both
 * engines receive the same way (the entry points CError, SetSeriesStart, SetSeriesData).
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "plain.h"

void *xrealloc(void *p, size_t sz)
{
    void *q = realloc(p, sz);
    if (q == NULL) abort();
    return q;
}

/* ---------------------------------------------------------------- the series of the session */

char g_err[512];
int g_n, g_freq = 12, g_year, g_period;
double *g_x;

/* Drops the series of the last session and starts one (0, with the error set, when length is
   not positive). */
int start_series(int length)
{
    free(g_x); g_x = NULL; g_n = 0;
    g_err[0] = 0;
    if (length <= 0) {
        snprintf(g_err, sizeof g_err, "Invalid series length %d", length);
        return 0;
    }
    return 1;
}

/* Clears the error and checks the series for a run: data, frequency at least minfreq (else the
   error freqmsg, with the frequency), three years at least. 0 (error set) when it fails. */
int check_series(int minfreq, const char *freqmsg)
{
    g_err[0] = 0;
    if (g_x == NULL || g_n <= 0) {
        snprintf(g_err, sizeof g_err, "No series data");
        return 0;
    }
    if (g_freq < minfreq) {
        snprintf(g_err, sizeof g_err, freqmsg, g_freq);
        return 0;
    }
    if (g_n < 3 * g_freq) {
        snprintf(g_err, sizeof g_err, "Series too short: %d observations, at least %d (three years) are needed", g_n, 3 * g_freq);
        return 0;
    }
    return 1;
}

char *CError(void)
{
    return g_err;
}

void SetSeriesStart(int freq, int year, int period)
{
    g_freq = freq; g_year = year; g_period = period;
}

void SetSeriesData(double *data, int length)
{
    free(g_x);
    g_x = NULL; g_n = 0;
    if (data == NULL || length <= 0) return;
    g_x = (double *)xrealloc(NULL, sizeof(double) * length);
    memcpy(g_x, data, sizeof(double) * length);
    g_n = length;
}

/* ---------------------------------------------------------------- numerics */

/* x with its missing values (NaN) filled by linear interpolation between their neighbours
   (the nearest value at the ends); x has at least one value. */
void interpolate(const double *x, int n, double *out)
{
    int i;
    for (i = 0; i < n; ++i) {
        int lo = i - 1, hi = i + 1;
        if (!isnan(x[i])) { out[i] = x[i]; continue; }
        while (lo >= 0 && isnan(x[lo])) --lo;
        while (hi < n && isnan(x[hi])) ++hi;
        if (lo < 0) out[i] = x[hi];
        else if (hi >= n) out[i] = x[lo];
        else out[i] = x[lo] + (x[hi] - x[lo]) * (i - lo) / (double)(hi - lo);
    }
}

/* Differences w (n) in place, d times at lag 1 then bd times at lag freq (while it is long
   enough); returns the length left, with its mean and standard deviation. */
int difference(double *w, int n, int d, int bd, int freq, double *mu, double *sd)
{
    double *tmp = (double *)xrealloc(NULL, sizeof(double) * (n > 0 ? n : 1));
    int i, t, m = n;
    for (i = 0; i < d && m > 1; ++i) { for (t = 0; t < m - 1; ++t) tmp[t] = w[t + 1] - w[t]; --m; memcpy(w, tmp, sizeof(double) * m); }
    for (i = 0; i < bd && m > freq; ++i) { for (t = 0; t < m - freq; ++t) tmp[t] = w[t + freq] - w[t]; m -= freq; memcpy(w, tmp, sizeof(double) * m); }
    *mu = 0; *sd = 0;
    for (t = 0; t < m; ++t) *mu += w[t];
    *mu /= m;
    for (t = 0; t < m; ++t) *sd += (w[t] - *mu) * (w[t] - *mu);
    *sd = m > 1 ? sqrt(*sd / (m - 1)) : 0;
    free(tmp);
    return m;
}

/* Centred moving-average trend: 2 x freq (even freq) or freq terms (odd freq); at the ends the
   weights falling inside the series are renormalised. */
void ma_trend(const double *x, int n, int freq, double *t)
{
    int i, k, h = freq / 2;
    for (i = 0; i < n; ++i) {
        double s = 0, ws = 0;
        for (k = -h; k <= h; ++k) {
            int j = i + k;
            double w = (freq % 2 == 0 && (k == -h || k == h)) ? 0.5 : 1.0;
            if (j < 0 || j >= n) continue;
            s += w * x[j]; ws += w;
        }
        t[i] = s / ws;
    }
}

/* Trend, seasonal and irregular of x (positive when mul); start is the 0-based period of x[0]. */
void decompose(const double *x, int n, int freq, int start, int mul, double *t, double *s, double *irr)
{
    int i, p;
    double *f = (double *)xrealloc(NULL, sizeof(double) * freq);
    int *cnt = (int *)xrealloc(NULL, sizeof(int) * freq);
    double m = 0;
    ma_trend(x, n, freq, t);
    for (p = 0; p < freq; ++p) { f[p] = 0; cnt[p] = 0; }
    for (i = 0; i < n; ++i) {
        p = (start + i) % freq;
        f[p] += mul ? x[i] / t[i] : x[i] - t[i];
        ++cnt[p];
    }
    for (p = 0; p < freq; ++p) {
        f[p] = cnt[p] > 0 ? f[p] / cnt[p] : (mul ? 1 : 0);
        m += f[p];
    }
    m /= freq;
    for (p = 0; p < freq; ++p) f[p] = mul ? f[p] / m : f[p] - m;
    for (i = 0; i < n; ++i) {
        s[i] = f[(start + i) % freq];
        irr[i] = mul ? x[i] / (t[i] * s[i]) : x[i] - t[i] - s[i];
    }
    free(f); free(cnt);
}

/* Ordinary least squares of y (n) on the k columns of X (column j at X + j*n), by Householder QR.
   A column that is (numerically) a combination of the previous ones is dropped: its coefficient
   and t-stat are 0. b, tstat get k values; fit gets X b. Returns the number of columns kept. */
int ols(const double *y, const double *X, int n, int k, double *b, double *tstat, double *fit)
{
    double *A = (double *)xrealloc(NULL, sizeof(double) * n * (k > 0 ? k : 1));
    double *qy = (double *)xrealloc(NULL, sizeof(double) * n);
    double *R = (double *)xrealloc(NULL, sizeof(double) * (k * k + 1));
    double *Ri = (double *)xrealloc(NULL, sizeof(double) * (k * k + 1));
    double *v = (double *)xrealloc(NULL, sizeof(double) * n);
    int *col = (int *)xrealloc(NULL, sizeof(int) * (k + 1));
    int i, j, l, r = 0;
    double rss = 0, s2;
    memcpy(A, X, sizeof(double) * n * k);
    memcpy(qy, y, sizeof(double) * n);
    for (j = 0; j < k; ++j) { b[j] = 0; tstat[j] = 0; }
    for (j = 0; j < k && r < n; ++j) {
        double *a = A + j * n, nrm0 = 0, nrm = 0, alpha, vv = 0, d;
        for (i = 0; i < n; ++i) nrm0 += X[j * n + i] * X[j * n + i];
        for (i = r; i < n; ++i) nrm += a[i] * a[i];
        if (nrm0 == 0 || nrm <= 1e-20 * nrm0) continue; /* dropped */
        nrm = sqrt(nrm);
        alpha = a[r] > 0 ? -nrm : nrm;
        for (i = r; i < n; ++i) v[i] = a[i];
        v[r] -= alpha;
        for (i = r; i < n; ++i) vv += v[i] * v[i];
        for (l = j; l < k; ++l) {
            double *c = A + l * n;
            d = 0;
            for (i = r; i < n; ++i) d += v[i] * c[i];
            d = 2 * d / vv;
            for (i = r; i < n; ++i) c[i] -= d * v[i];
        }
        d = 0;
        for (i = r; i < n; ++i) d += v[i] * qy[i];
        d = 2 * d / vv;
        for (i = r; i < n; ++i) qy[i] -= d * v[i];
        col[r] = j;
        ++r;
    }
    /* R (r x r) from the kept columns */
    for (i = 0; i < r; ++i)
        for (l = 0; l < r; ++l)
            R[i * r + l] = l >= i ? A[col[l] * n + i] : 0;
    for (i = r - 1; i >= 0; --i) {
        double d = qy[i];
        for (l = i + 1; l < r; ++l) d -= R[i * r + l] * b[col[l]];
        b[col[i]] = d / R[i * r + i];
    }
    for (i = r; i < n; ++i) rss += qy[i] * qy[i];
    s2 = n > r ? rss / (n - r) : 0;
    /* inverse of R (upper triangular): (X'X)^-1 = R^-1 R^-T */
    for (i = 0; i < r * r; ++i) Ri[i] = 0;
    for (l = 0; l < r; ++l) {
        Ri[l * r + l] = 1 / R[l * r + l];
        for (i = l - 1; i >= 0; --i) {
            double d = 0;
            for (j = i + 1; j <= l; ++j) d += R[i * r + j] * Ri[j * r + l];
            Ri[i * r + l] = -d / R[i * r + i];
        }
    }
    for (i = 0; i < r; ++i) {
        double d = 0;
        for (l = i; l < r; ++l) d += Ri[i * r + l] * Ri[i * r + l];
        d = sqrt(s2 * d);
        tstat[col[i]] = d > 0 ? b[col[i]] / d : 0;
    }
    for (i = 0; i < n; ++i) {
        double d = 0;
        for (j = 0; j < k; ++j) d += X[j * n + i] * b[j];
        fit[i] = d;
    }
    free(A); free(qy); free(R); free(Ri); free(v); free(col);
    return r;
}
