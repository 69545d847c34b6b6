namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Names a component test. The sName, iCmp and bSignal meanings are given beside the fields.
    /// </summary>
    public class CmpDescriptor
    {
        public int iCmp;
        // iCmp==0 : w1, ==1 : w2, ==-1 : w2-1
        public bool bSignal;
        // bSignal==true : Signal Test; false : Stationarity test
        public string sName;
        public CmpDescriptor(string name, int cmp, bool signal)
        {
            sName = name;
            iCmp = cmp;
            bSignal = signal;
        }
    }
}
