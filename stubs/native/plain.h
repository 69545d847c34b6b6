/*
 * plain.h - shared numeric routines of the plain stand-ins of the native engines
 * (ctrslib.c, TRAMO-SEATS, and cx12lib.c, X-12) and the series of a session; see plain.c.
 * Compiled into each library; all but the entry points are hidden, so that neither exports them.
 */
#ifndef PLAIN_H
#define PLAIN_H

#include <stddef.h>

#define PLAIN_LOCAL __attribute__((visibility("hidden")))

/* the series of the session: last error, length, frequency, start (period 0-based), data */
extern PLAIN_LOCAL char g_err[512];
extern PLAIN_LOCAL int g_n, g_freq, g_year, g_period;
extern PLAIN_LOCAL double *g_x;

/* entry points (exported by each engine) */
char *CError(void);
void SetSeriesStart(int freq, int year, int period);
void SetSeriesData(double *data, int length);

PLAIN_LOCAL int start_series(int length);
PLAIN_LOCAL int check_series(int minfreq, const char *freqmsg);
PLAIN_LOCAL void *xrealloc(void *p, size_t sz);
PLAIN_LOCAL void interpolate(const double *x, int n, double *out);
PLAIN_LOCAL int difference(double *w, int n, int d, int bd, int freq, double *mu, double *sd);
PLAIN_LOCAL void ma_trend(const double *x, int n, int freq, double *t);
PLAIN_LOCAL void decompose(const double *x, int n, int freq, int start, int mul, double *t, double *s, double *irr);
PLAIN_LOCAL int ols(const double *y, const double *X, int n, int k, double *b, double *tstat, double *fit);

#endif
