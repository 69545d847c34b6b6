/*
 * Builds display descriptors for the components of an unobserved-components model, one per
 * non-null component except index 1, which yields both a seasonally adjusted and a seasonal entry,
 * each carrying its source index, signal and filter flags and a palette color.
 */
using System.Drawing;

namespace LORLATEC
{
	public class CmpDesc
	{
		static internal Color[] g_colors = {
  Color.Red, 
  Color.BlueViolet,
	Color.MediumBlue, 	 
  Color.DeepSkyBlue,
	Color.DarkGreen,
	Color.Magenta
};
		public int        iCmp     ;   //Component index
		public bool       bSignal  ;   //Signal or noise
		public bool       bLowPass ;   //Low pass or high-pass filter
		public string     sName    ;   //Name of the component
		public Color			rgbColor;    //Color of the component

		public CmpDesc (string name, int cmp, bool signal, bool low, Color color)
		{
			sName    = name;
			iCmp     = cmp;
			bSignal  = signal;
			bLowPass = low;
			rgbColor = color;
		}
		static public CmpDesc[] SADesc (CylaTec.UCArima.UCModel ucm)
		{
			// Callers get null, not an empty array, for an invalid model.
			if (!ucm.IsValid)
				return null;
			// The array size is counted first, with component 1 counted twice; four non-null
			// components give five entries.
			int		nc = 0;
			int		k;
			for (k = 0; k < ucm.ComponentsCount; ++k)
			{
				if (!ucm.Component(k).IsNull)
				{
					if (k == 1)
						nc += 2;
					else
						++nc;
				}
			}
			CmpDesc[] desc = new CmpDesc[nc];
			int		kd = 0;
			if (!ucm.Component(0).IsNull)
				desc[kd++] = new CmpDesc ("Trend-Cycle", 0, true, true, g_colors[0]);
			int		kcmp = 1;
			if (!ucm.Component(kcmp).IsNull)
			{
				// Both entries share index 1, but the adjusted series is flagged as noise and
				// low-pass, the seasonal one as signal and high-pass.
				desc[kd++] = new CmpDesc ("Seasonally adjusted", kcmp, false, true, g_colors[2]);
				desc[kd++] = new CmpDesc ("Seasonal", kcmp, true, false, g_colors[3]);
			}
			// Index 2 means Transitory with four components and Irregular with three.
			if (ucm.ComponentsCount == 4) 
			{
				if (!ucm.Component(2).IsNull)
					desc[kd++] = new CmpDesc ("Transitory", 2, true, false, g_colors[4]);
				if (!ucm.Component(3).IsNull)
					desc[kd++] = new CmpDesc ("Irregular", 3, true, false, g_colors[5]);
			}
			else if (ucm.ComponentsCount == 3 && !ucm.Component(2).IsNull)
				desc[kd++] = new CmpDesc ("Irregular", 2, true, false, g_colors[5]);
			return desc;
		}
	}
}
