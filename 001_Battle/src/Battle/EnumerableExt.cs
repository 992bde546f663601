/*
 * Declares generic interfaces for producing a mirrored copy or a deep copy.
 */
namespace Battle {
    internal interface IMirrorable<T>
    {
        T Mirror();
    }

    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}
