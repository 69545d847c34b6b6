/*
 * Memento-style contract: an object restores its state from a memento, or saves it into one.
 */
namespace CylaTec.Design
{
    public interface IOriginator<IMemento>
    {
        void ReadFrom(IMemento state);
        void WriteTo(IMemento state);
    }
}
