namespace CylaTec.Design
{
    /// <summary>
    /// The Envelope class is based on the notion that a composition is a contract constructed only
    /// from things that are needed. The Envelope class tries to represent the contract by providing a
    /// default implementation of a contract. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Envelope<T>
    {
        /// <summary>
        /// Readonly: the wrapped object is fixed at construction, and derived classes delegate to
        /// it.
        /// </summary>
        protected readonly T Core;
        protected Envelope(T t)
        {
            Core = t;
        }
    }
}
