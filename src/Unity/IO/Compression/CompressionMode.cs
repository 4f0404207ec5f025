/*
 * Declares block encodings numbered 0 to 2, and whether a stream compresses or decompresses.
 */
namespace Unity.IO.Compression
{
    internal enum BlockType { Uncompressed = 0, Static = 1, Dynamic = 2 };

    public enum CompressionMode
    {
        Decompress = 0,
        Compress = 1
    }
}
