/*
 * Builds the series descriptors for a UCModel decomposition. Each descriptor pairs a label, a
 * component index, signal and low-pass flags and a colour from a shared palette. SADesc sizes the
 * array in one pass and fills it in a fixed order in a second.
 */
using System.Drawing;

namespace LORLATEC
{
	public class CmpDesc
	{
		/// <summary>
		/// Returns null for an invalid model. Component 1 yields two entries, so four non-null
		/// components give 1+2+1+1 = 5.
		/// </summary>
		public static CmpDesc[] SADesc(CylaTec.UCArima.UCModel ucm)
		{
			if (! ucm.IsValid)
			{
				return null;
			}
			int count = 0;
			for (int i = 0; i < ucm.ComponentsCount; ++i)
			{
				if (! ucm.Component(i).IsNull)
				{
					if (i != 1)
					{
						++count;
					}
					else
					{
						count += 2;
					}
				}
			}
			CmpDesc[] ret = new CmpDesc[count];
			int id = 0;
			if (! ucm.Component(0).IsNull)
			{
				ret[id++] = new CmpDesc("Trend-Cycle", 0, true, true, g_colors[0]);
			}
			if (! ucm.Component(1).IsNull)
			{
				ret[id++] = new CmpDesc("Seasonally adjusted", 1, false, true, g_colors[2]);
				ret[id++] = new CmpDesc("Seasonal", 1, true, false, g_colors[3]);
			}
			// Index 2 is labelled Transitory with four components but Irregular with three.
			if (ucm.ComponentsCount == 4)
			{
				if ((!ucm.Component(2).IsNull))
				{
					ret[id++] = new CmpDesc("Transitory", 2, true, false, g_colors[4]);
				}
				if ((!ucm.Component(3).IsNull))
				{
					ret[id++] = new CmpDesc("Irregular", 3, true, false, g_colors[5]);
				}
			}
			else
			{
				if (ucm.ComponentsCount == 3)
				{
					if ((!ucm.Component(2).IsNull))
					{
						ret[id++] = new CmpDesc("Irregular", 2, true, false, g_colors[5]);
					}
				}
			}
            return ret;
		}

		public int iCmp;
		public bool bSignal;
		public bool bLowPass;
		public string sName;
		public Color rgbColor;

		/// <summary>
		/// Shared palette indexed by SADesc; entry 1 is not used there.
		/// </summary>
		internal static Color[] g_colors = new Color[] {
			Color.Red,
			Color.BlueViolet,
			Color.MediumBlue,
			Color.DeepSkyBlue,
			Color.DarkGreen,
			Color.Magenta
		};

		public CmpDesc(string name, int cmp, bool signal, bool low, Color color)
		{
			sName = name;
			iCmp = cmp;
			bSignal = signal;
			bLowPass = low;
			rgbColor = color;
		}
	}
}
