namespace WSCompression
{
    /// <summary>
    /// Compression level used by <see cref="CompressionInterceptor"/>.
    /// </summary>
    public enum CompressionLevel
    {
        Fast,
        Normal
    }
}
