namespace Licensing
{
    /// <summary>
    /// Marks a key (FlagState and its RSA subclasses) that BlockCipher can be initialised with.
    /// </summary>
    internal interface CipherParameters
    {
    }
}
