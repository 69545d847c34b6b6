/*
 * Builds, from a UCArima model, an array of display descriptors for the model's non-null
 * components, each holding a label, a component index, two flags and a color from the shared
 * palette. SADesc counts the slots in one pass and fills them in a second, so both passes must
 * treat each component the same way.
 */
using System.Drawing;


namespace TSSAdvancedUI
{
    public class CmpDesc
    {
        /// <summary>
        /// Colors are picked by fixed position, and index 1 is never used by SADesc.
        /// </summary>
        internal static Color[] g_colors = { Color.Red, Color.BlueViolet, Color.MediumBlue, 
                                                 Color.DeepSkyBlue, Color.DarkGreen, Color.Magenta
                                               };
        
        public int iCmp;
        public bool bSignal;
        public bool bLowPass;
        public string sName;
        public Color rgbColor;

        public CmpDesc(string name, int cmp, bool signal, bool low, Color color)
        {
            sName = name;
            iCmp = cmp;
            bSignal = signal;
            bLowPass = low;
            rgbColor = color;
        }
        public static CmpDesc[] SADesc(CylaTec.UCArima.UCModel ucm)
        {
            // An invalid model gives null, not an empty array.
            if (!ucm.IsValid) return null;
            int nCmp = 0;
            // Component 1 takes two slots because it yields two entries, so four non-null
            // components give five.
            for (int i = 0; i < ucm.ComponentsCount; i++)
                if (!ucm.Component(i).IsNull)
                    if (i != 1)
                        ++nCmp;
                    else
                        nCmp += 2;
            CmpDesc[] pd = new CmpDesc[nCmp];
            int j = 0;
            if (!ucm.Component(0).IsNull)
                pd[j++] = new CmpDesc("Trend-Cycle", 0, true, true, g_colors[0]);
            if (!ucm.Component(1).IsNull)
            {
                // Both entries share index 1 and differ only in their flags and color.
                pd[j++] = new CmpDesc("Seasonally adjusted", 1, false, true, g_colors[2]);
                pd[j++] = new CmpDesc("Seasonal", 1, true, false, g_colors[3]);
            }
            // Index 2 is Transitory only when there are four components; with three, it is
            // Irregular.
            if (ucm.ComponentsCount == 4)
            {
                if (!ucm.Component(2).IsNull)
                    pd[j++] = new CmpDesc("Transitory", 2, true, false, g_colors[4]);
                if (!ucm.Component(3).IsNull)
                    pd[j++] = new CmpDesc("Irregular", 3, true, false, g_colors[5]);
            }
            else if (ucm.ComponentsCount == 3)
                if (!ucm.Component(2).IsNull)
                    pd[j++] = new CmpDesc("Irregular", 2, true, false, g_colors[5]);
            return pd;
        }
    }
}
