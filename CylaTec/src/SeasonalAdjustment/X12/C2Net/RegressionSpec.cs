/*
 * Supplies regression settings to the native CX12Lib library through callbacks. The static
 * constructor registers delegates held in static fields, which keeps them reachable for as long as
 * the library may call them. Each callback reads the current spec from
 * Monitor.Instance.Spec.Regression and writes through the pointers the library passes. UserReg
 * pairs a user regressor's type with its data.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
	class UserReg
	{
		internal readonly UserType User;
		internal readonly double[] Data;

		internal UserReg(UserType type, double[] data)
		{
			User = type;
			Data = data;
		}
	}

	unsafe class RegressionSpec : BaseSpec 
	{
		private delegate void getregparam(int* x12imean, 
										  int* x12ioutl, 
										  int* x12itrad, 
										  int* x12ilom,
										  int* x12ieast, 
										  int* x12idur, 
										  double* x12rg, 
										  int* x12regfx, 
										  int* x12fse,
										  int* x12labor, 
										  int* x12labordur, 
										  int* x12thank, 
										  int* x12thankdur,
										  int* x12Adjtd, 
										  int* x12Adjao, 
										  int* x12Adjls, 
										  int* x12Adjtc, 
										  int* x12Adjhol, 
										  int* x12Adjsea, 
										  int* x12Adjusr, 
										  double* x12Tcalfa, 
										  double* x12Rgaicd,
										  int* x12_Nb, 
										  int* x12CenterUser, 
										  double* Userx, 
										  int* Usertyp, 
										  int* Nrusrx, 
										  int* nbreg);
		
		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETREGPARAMcb")]
		private static extern void GETREGPARAMcb(getregparam fn);

		static getregparam getregparam_cb = new getregparam(getregparam_impl);

		/// <summary>
		/// Writes the regression flags and durations and counts the regressors into x12_Nb. The
		/// mean adds 1 and the trading-day variants add 7, 2, 6, 1 or 1. Easter adds 1, also when
		/// only pretested, and labor and thank add 1 each. Each outlier and user regressor adds one
		/// more, so mean plus td plus two outliers gives 10.
		/// </summary>
		private static void getregparam_impl(int* x12imean, 
											 int* x12ioutl, 
											 int* x12itrad, 
											 int* x12ilom,
											 int* x12ieast, 
											 int* x12idur, 
											 double* x12rg, 
											 int* x12regfx, 
											 int* x12fse,
											 int* x12labor, 
											 int* x12labordur, 
											 int* x12thank,
											 int* x12thankdur,
											 int* x12Adjtd, 
											 int* x12Adjao, 
											 int* x12Adjls, 
											 int* x12Adjtc, 
											 int* x12Adjhol, 
											 int* x12Adjsea, 
											 int* x12Adjusr, 
											 double* x12Tcalfa, 
											 double* x12Rgaicd,
											 int* x12_Nb, 
											 int* x12CenterUser, 
											 double* Userx, 
											 int* Usertyp, 
											 int* Nrusrx, 
											 int* nbreg)
		{
			RegressionSpec rs = Monitor.Instance.Spec.Regression;
			*x12imean = rs.imean;
			// When easter is 0, the easter flag and duration are not written, so the library keeps
			// the values it passed in.
			if (rs.easter != 0)
			{
				*x12ieast = 1;
				*x12idur = rs.easterdur;
			}
			*x12labor = rs.labor;
			*x12labordur = rs.labordur;
			*x12thank = rs.thank;
			*x12thankdur = rs.thankdur;
			*x12itrad = (int)rs.td;
			*x12ilom = (rs.lop == ILop.none ? 0 : 1);
			int nb = 0;
			if (rs.imean != 0) ++nb;
			switch (rs.td)
			{
				case ITrad.td:
					nb += 7;
					break;
				case ITrad.td1coef: 
					nb += 2;
					break;
				case ITrad.tdnolpyear: 
					nb += 6;
					break;
				case ITrad.td1nolpyear: 
					++ nb;
					break;
				case ITrad.tdstock: 
					++ nb;
					break;
			}
			if (rs.easter != 0 || rs.easterPretest)
				++ nb;
			if (rs.labor != 0)
				++nb;
			if (rs.thank != 0)
				++nb;
			int ioutl = 0;
			if (rs.outliers.Count > 0)
			{
				nb += rs.outliers.Count;
				++ioutl;
				*x12ioutl = rs.outliers.Count;
			}
			if (rs.users.Count > 0)
			{
				int nbu = rs.users.Count;
				nb += nbu;
				// The row count comes from the first regressor, so every user regressor is
				// expected to have that many values.
				int nr = rs.users[0].Data.Length;
				*Nrusrx = nr;
				*nbreg = nbu;
				for (int ii = 0; ii < nbu; ++ii)
				{
					double[] d = rs.users[ii].Data;
					Usertyp[ii] = (int)rs.users[ii].User;
					// Interleaves by observation: value jj of regressor ii goes to jj*nbu + ii, so
					// with two regressors Userx reads u0[0], u1[0], u0[1], u1[1], and so on.
					for (int jj = 0, jidx = ii; jj < nr; ++jj, jidx += nbu)
						Userx[jidx] = d[jj];
				}
			}
			int ns = Monitor.Instance.Series.Start;
			*x12_Nb = nb;
		}

		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETREGPRETESTcb")]
		private static extern void GETREGPRETESTcb(getregpretest fn);
		
		private delegate void getregpretest(int* Itdtst, int* Leastr, int* LUser);

		static getregpretest getregpretest_cb = new getregpretest(getregpretest_impl);

		/// <summary>
		/// Reports which pretests are on. A trading-day pretest sends the td code, or 1 when td is
		/// none. Easter and user pretests are flagged with -1, and anything off is 0.
		/// </summary>
		private static void getregpretest_impl(int* Itdtst, int* Leastr, int* LUser)
		{
			RegressionSpec rs = Monitor.Instance.Spec.Regression;
			if (rs.tdPretest)
				*Itdtst = (rs.td == ITrad.none ? 1 : (int)rs.td);
			else
				*Itdtst = 0;
			if (rs.easterPretest)
				*Leastr = -1;
			else *Leastr = 0;
			if (rs.userPretest)
				*LUser = -1;
			else *LUser = 0;
		}

		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETOUTLSTRcb")]
		private static extern void GETOUTLSTRcb(getoutlstr fn);

		private delegate void getoutlstr(sbyte* outlierstrg, int len, int* i);

		static getoutlstr getoutlstr_cb = new getoutlstr(getoutlstr_impl);

		private static void getoutlstr_impl(sbyte* outlierstrg, int len, int* i)
		{
			RegressionSpec rs = Monitor.Instance.Spec.Regression;
			// The library's index is 1-based; an index outside the outlier list leaves the buffer
			// unchanged.
			int nr = *i -1 ;
			if (nr < 0 || nr >= rs.outliers.Count) return;
			string str = rs.outliers[nr];
			// Characters are narrowed to single bytes and no terminator is written; a longer
			// string is cut at the buffer length.
			for (int ii = 0; ii < str.Length && ii < len; ++ii)
				outlierstrg[ii] = (sbyte)str[ii];
		}

		/// <summary>
		/// Settings read by the callbacks: a nonzero imean adds a mean regressor, and outliers
		/// holds the strings that getoutlstr hands out one at a time.
		/// </summary>
		internal int imean = 0;
		internal bool addtdreg = false;
		internal int wtdstock = 1;
		internal ITrad td;
		internal ILop lop;
		internal int easter = 0;
		internal int easterdur = 8;
		internal int thank = 0;
		internal int thankdur = 1;
		internal int labor = 0;
		internal int labordur = 1;
		internal double tsalfa = 0.7;
		internal List<UserReg> users = new List<UserReg>();
		internal List<string> outliers = new List<string>();
		internal bool tdPretest = false;
		internal bool easterPretest = false;
		internal bool userPretest = false;

		/// <summary>
		/// Static field initializers run before this body, so every delegate exists by the time it
		/// is registered.
		/// </summary>
		static RegressionSpec()
		{
			GETREGPARAMcb(getregparam_cb);
			GETREGPRETESTcb(getregpretest_cb);
			GETTDSTRcb(gettdstr_cb);
			GETLOMSTRcb(getlomstr_cb);
			GETOUTLSTRcb(getoutlstr_cb);
		}

		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETUSRSTRcb")]
		private static extern void GETUSRSTRcb(getusrstr fn);
		
		private delegate void getusrstr(sbyte* usrstrg, int len, int* i);

		static getusrstr getusrstr_cb = new getusrstr(getusrstr_impl);

		private static void getusrstr_impl(sbyte* usrstrg, int len, int* i)
		{
		}

		internal const string TD = "td";
		
		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETTDSTRcb")]
		private static extern void GETTDSTRcb(gettdstr fn);
		
		private delegate void gettdstr(sbyte* tdstrng, int len, int* brcktfig, int* brcktnbr, int* slashes, int* rgchgdt, int* i);
		
		static gettdstr gettdstr_cb = new gettdstr(gettdstr_impl);

		/// <summary>
		/// Writes the trading-day name and sets *i to 1. Nothing is written when addtdreg is set or
		/// td is none. tdstock falls to the empty default, so *i stays as passed.
		/// </summary>
		private static void gettdstr_impl(sbyte* tdstrng, int len, int* brcktfig, int* brcktnbr, int* slashes, int* rgchgdt, int* i)
		{
			RegressionSpec rs = Monitor.Instance.Spec.Regression;
			if (rs.addtdreg || rs.td == ITrad.none) return;
			string str = null;
			switch(rs.td)
			{
				case ITrad.td: str = TD; break;
				case ITrad.tdnolpyear: str = TDNOLPYEAR; break;
				case ITrad.td1coef: str = TD1COEF; break;
				case ITrad.td1nolpyear: str = TD1NOLPYEAR; break;
				default: str = string.Empty; break;
			}
			for (int ii = 0; ii < str.Length; ++ii)
				tdstrng[ii] = (sbyte)str[ii];
			if (str.Length > 0) *i = 1;
		}
		
		internal const string TDNOLPYEAR = "tdnolpyear";
		internal const string TD1COEF = "td1coef";
		internal const string TD1NOLPYEAR = "td1nolpyear";
		internal const string LOM = "lom";
		internal const string LOQ = "loq";
		internal const string LPYEAR = "lpyear";

		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETLOMSTRcb")]
		private static extern void GETLOMSTRcb(getlomstr fn);
		
		private delegate void getlomstr(sbyte* lomstrng, int len, int* slashes, int* rgchgdt, int* i);

		static getlomstr getlomstr_cb = new getlomstr(getlomstr_impl);

		/// <summary>
		/// Same pattern for lop: lom, loq or lpyear is written, and *i is set only when a name was
		/// written.
		/// </summary>
		private static void getlomstr_impl(sbyte* lomstrng, int len, int* slashes, int* rgchgdt, int* i)
		{
			RegressionSpec rs = Monitor.Instance.Spec.Regression;
			string str = null;
			switch(rs.lop)
			{
				case ILop.lom: str = LOM; break;
				case ILop.loq: str = LOQ; break;
				case ILop.lpyear: str = LPYEAR; break;
				default: str = string.Empty; break;
			}
			for (int ii = 0; ii < str.Length; ++ii)
				lomstrng[ii] = (sbyte)str[ii];
			if (str.Length > 0) *i = 1;
		}

		[DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall, EntryPoint="GETFSESTRcb")]
		private static extern void GETFSESTRcb(getfsestr fn);

		private delegate void getfsestr(sbyte* fsestrng, int len, int* brcktfig, int* brcktnbr, int* slashes, int* rgchgdt, int* i);
	}
}
