/*
 * Declares ProviderEvent, a delegate type that takes no arguments and returns nothing.
 */
namespace CylaTec.LORSAVAN {
    public delegate void ProviderEvent();
}
