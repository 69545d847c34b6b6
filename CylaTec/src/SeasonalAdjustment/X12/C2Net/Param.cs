namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Values skip a number, so casting an arbitrary int may give an unnamed value; Enum.IsDefined
    /// can check it.
    /// </summary>
    enum X12FunctionType
    {   /*	Function type */
        Auto		= 0,	/* Decide automatically */
        Log			= 1,	/* log transform (lamda = 0) */
        Logistic	= 3,	/* logistic transform (must have 0 <= y <= 100 */
        None		= 4,	/* no transform (lamda = 1) */
        Power		= 5,	/* power transform (lamda = -1, 2) */
        Other		= 6,	/* box-cox transform, separate lamda needed */
    } 

    /// <summary>
    /// Undefined is 0, so a default-initialised value is Undefined rather than None.
    /// </summary>
    enum X12Priadj
    {
        Undefined	= 0,
        None		= 1,
        Lom			= 2,
        Loq			= 3,
        LpYear		= 4
    }
}
