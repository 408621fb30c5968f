namespace WSCompression.Encryption
{
    /// <summary>
    /// Symmetric algorithm used for message encryption.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        AES,
        RC2
    }
}
