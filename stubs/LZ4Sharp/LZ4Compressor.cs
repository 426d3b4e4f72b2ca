// Stand-in for LZ4Sharp (a C# LZ4 port): the compressor the chunk saver uses, handing on to the NuGet
// package K4os.Compression.LZ4. Compress stores the original size with the data, so Decompress needs
// only the compressed bytes.
using K4os.Compression.LZ4;

namespace LZ4Sharp
{
    public interface ILZ4Compressor
    {
        byte[] Compress(byte[] source);
        byte[] Decompress(byte[] compressed);
    }

    public static class LZ4CompressorFactory
    {
        public static ILZ4Compressor CreateNew() { return new PickledLZ4Compressor(); }
    }

    internal sealed class PickledLZ4Compressor : ILZ4Compressor
    {
        public byte[] Compress(byte[] source) { return LZ4Pickler.Pickle(source); }
        public byte[] Decompress(byte[] compressed) { return LZ4Pickler.Unpickle(compressed); }
    }
}
