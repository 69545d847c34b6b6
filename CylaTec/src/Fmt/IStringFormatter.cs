/*
 * Internal contract that formats one item of an object as a string.
 */
namespace CylaTec.Fmt
{
    interface IStringFormatter
    {
        string Format(object obj, int item);
    }
}
