namespace WSCompression.Encryption
{
    /// <summary>
    /// Encryption key size in bits.
    /// </summary>
    public enum KeySize
    {
        Unknown = 0,
        Bits128 = 128,
        Bits192 = 192,
        Bits256 = 256
    }
}
