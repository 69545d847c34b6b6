namespace CylaTec.SeasonalAdjustment.X12
{
    /// <summary>
    /// Seasonal and UserSeasonal share 38, so they compare equal and converting 38 to a name cannot
    /// tell them apart.
    /// </summary>
    public enum UserType
    {
        Constant =      1,
        Seasonal =     38,
        TD =            4,
        Lom =           5,
        Loq =           6,
        LpYear =        7,
        Easter =       10,
        AO =           13,
        LS =           14,
        User =         18,
        UserHoliday =  27,
        UserSeasonal = 38,
        TC =           39
    }


    /// <summary>
    /// Values are implicit from 0, so none is the default; inserting a member renumbers all later
    /// ones.
    /// </summary>
    public enum ITrad
    {
        none,
        td,            // one coefficient per day type
        tdnolpyear,    // n-1 trading day variables 
        tdstock,       // the last n is for an operational stock type
        td1coef,       // one coefficient for all days
        td1nolpyear,   // 7 trading day variables, no leap year
    }

    public enum ILop
    {
        none,
        lpyear,        // length of period and leap year regressors
        lom,           // length of month effect
        loq,           // length of quarter effect
    }

    /// <summary>
    /// There is no none member, so a default-initialised value is ao.
    /// </summary>
    public enum X12Outlier
    {
        ao,
        tc,
        ls,
    }
}
