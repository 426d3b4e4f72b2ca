/*
 * Keeps the header in two arrays, read once by the constructor when the file exists. Write opens
 * or creates the file on first use, stores a record, and then rewrites that chunk's header pair
 * straight away, so the header on disk matches the arrays after each write.
 * GetChunkDataInputStream reads a record back and decompresses it, and Close releases the stream.
 */
using System.IO;
using LZ4Sharp;

// A file of 32x32 chunks. It starts with a header of 32x32 (offset, length) pairs, indexed x + z * 32,
// followed by the LZ4-compressed chunk records. A record rewritten larger is appended at the end.
public class RegionFile
{
    private const int CHUNK_COUNT = 32 * 32;
    /// <summary>
    /// 1024 pairs of two 4-byte ints, so 8192 bytes come before the first record.
    /// </summary>
    private const int HEADER_SIZE = CHUNK_COUNT * 8;

    private readonly string path;
    private readonly int[] offsets = new int[CHUNK_COUNT];
    private readonly int[] lengths = new int[CHUNK_COUNT];
    private FileStream file;

    public RegionFile(string path)
    {
        this.path = path;
        // Without a file, all lengths stay 0, so every chunk reads as unsaved until the first
        // Write.
        if (!File.Exists(path))
        {
            return;
        }
        file = new FileStream(path, FileMode.Open, FileAccess.ReadWrite);
        BinaryReader reader = new BinaryReader(file);
        for (int i = 0; i < CHUNK_COUNT; i++)
        {
            offsets[i] = reader.ReadInt32();
            lengths[i] = reader.ReadInt32();
        }
    }

    public bool IsChunkSaved(int localX, int localZ)
    {
        return lengths[localX + localZ * 32] > 0;
    }

    public void Write(int localX, int localZ, byte[] data, int length)
    {
        if (file == null)
        {
            file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            // A zeroed header, so chunks not yet written read length 0.
            file.Write(new byte[HEADER_SIZE], 0, HEADER_SIZE);
        }
        int index = localX + localZ * 32;
        // Example: chunk (3,2) is index 67. If 500 bytes are stored there, a 480-byte record
        // overwrites them in place, while a 600-byte one goes at the file's current end.
        int offset = (lengths[index] > 0 && length <= lengths[index]) ? offsets[index] : (int)file.Length;
        file.Seek(offset, SeekOrigin.Begin);
        file.Write(data, 0, length);
        offsets[index] = offset;
        lengths[index] = length;
        // Each pair takes 8 bytes, so this chunk's pair sits at index * 8.
        file.Seek(index * 8, SeekOrigin.Begin);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(offset);
        writer.Write(length);
        writer.Flush();
    }

    // the decompressed record, or null when the chunk was never saved
    public Stream GetChunkDataInputStream(int localX, int localZ)
    {
        int index = localX + localZ * 32;
        // With no file yet, every length is 0, so this returns before the stream is touched.
        if (lengths[index] <= 0)
        {
            return null;
        }
        byte[] data = new byte[lengths[index]];
        file.Seek(offsets[index], SeekOrigin.Begin);
        file.ReadExactly(data, 0, data.Length);
        return new MemoryStream(LZ4CompressorFactory.CreateNew().Decompress(data));
    }

    public void Close()
    {
        if (file != null)
        {
            file.Dispose();
            file = null;
        }
    }
}
