namespace WSCompression
{
    /// <summary>
    /// Compression algorithm used by <see cref="CompressionInterceptor"/>.
    /// </summary>
    public enum CompressionMode
    {
        GZip,
        Deflate
    }
}
