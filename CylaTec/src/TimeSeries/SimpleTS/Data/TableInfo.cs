/*
 * Int-backed status with Empty -1, Missing 0 and Valid 1, so default(TableInfo) is Missing.
 */
namespace CylaTec.TimeSeries.SimpleTS.Data
{
	[System.Runtime.InteropServices.ComVisible(true)] 
	public enum TableInfo: int {Empty = -1, Missing = 0, Valid = 1}
}
