/*
 * Exposes a value as an object, a string or a byte array.
 */
namespace keydepositor.eMCT2
{
    public interface II485
    {
        object GetValue();

        string GetStringValue();

        byte[] GetByteValue();
    }
}
