// Stand-in for LibNbt (a reader/writer of Minecraft's NBT format): the tag types the game saves chunks and
// entities with, reading and writing the real binary format (big-endian; a named tag is its type byte, its
// name as a UInt16-length UTF-8 string, then its payload; lists carry element type and Int32 count;
// compounds end with TAG_End).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LibNbt.Tags;

namespace LibNbt
{
    public enum NbtTagType : byte
    {
        TAG_End = 0, TAG_Byte = 1, TAG_Short = 2, TAG_Int = 3, TAG_Long = 4, TAG_Float = 5, TAG_Double = 6,
        TAG_Byte_Array = 7, TAG_String = 8, TAG_List = 9, TAG_Compound = 10, TAG_Int_Array = 11
    }

    public abstract class NbtTag
    {
        public string Name { get; set; }

        public abstract NbtTagType TagType { get; }

        internal abstract void ReadPayload(Stream s);
        internal abstract void WritePayload(Stream s);

        // Writes the whole named tag: type byte, name, payload.
        public void WriteTag(Stream writeStream)
        {
            writeStream.WriteByte((byte)TagType);
            NbtIO.WriteString(writeStream, Name);
            WritePayload(writeStream);
        }

        // Reads a tag whose type byte the caller has already consumed: its name (when readName), then its payload.
        public void ReadTag(Stream readStream, bool readName = true)
        {
            if (readName) Name = NbtIO.ReadString(readStream);
            ReadPayload(readStream);
        }

        internal static NbtTag Create(NbtTagType type)
        {
            switch (type)
            {
                case NbtTagType.TAG_Int: return new NbtInt();
                case NbtTagType.TAG_Float: return new NbtFloat();
                case NbtTagType.TAG_Byte_Array: return new NbtByteArray();
                case NbtTagType.TAG_List: return new NbtList();
                case NbtTagType.TAG_Compound: return new NbtCompound();
                // Only Int, Float, Byte_Array, List and Compound tags can be read here, so a
                // compound holding, say, a TAG_String throws InvalidDataException; LibNbt reads
                // every standard tag type.
                default: throw new InvalidDataException("NBT tag type not supported here: " + type);
            }
        }
    }

    internal static class NbtIO
    {
        public static byte[] ReadBytes(Stream s, int count)
        {
            if (count < 0) throw new InvalidDataException("Negative NBT length");
            byte[] b = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = s.Read(b, read, count - read);
                if (n <= 0) throw new EndOfStreamException();
                read += n;
            }
            return b;
        }

        public static byte ReadByte(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            return (byte)b;
        }

        public static int ReadInt(Stream s) { return BinaryPrimitives.ReadInt32BigEndian(ReadBytes(s, 4)); }

        public static void WriteInt(Stream s, int v)
        {
            Span<byte> b = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, v);
            s.Write(b);
        }

        public static string ReadString(Stream s)
        {
            int len = BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(s, 2));
            return Encoding.UTF8.GetString(ReadBytes(s, len));
        }

        public static void WriteString(Stream s, string v)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(v ?? "");
            if (bytes.Length > ushort.MaxValue) throw new ArgumentException("NBT string too long");
            Span<byte> b = stackalloc byte[2];
            BinaryPrimitives.WriteUInt16BigEndian(b, (ushort)bytes.Length);
            s.Write(b);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace LibNbt.Tags
{
    public class NbtInt : NbtTag
    {
        public int Value;
        public NbtInt() { }
        public NbtInt(string name, int value) { Name = name; Value = value; }
        public override NbtTagType TagType { get { return NbtTagType.TAG_Int; } }
        internal override void ReadPayload(Stream s) { Value = NbtIO.ReadInt(s); }
        internal override void WritePayload(Stream s) { NbtIO.WriteInt(s, Value); }
    }

    public class NbtFloat : NbtTag
    {
        public float Value;
        public NbtFloat() { }
        public NbtFloat(string name, float value) { Name = name; Value = value; }
        public override NbtTagType TagType { get { return NbtTagType.TAG_Float; } }
        internal override void ReadPayload(Stream s) { Value = BitConverter.Int32BitsToSingle(NbtIO.ReadInt(s)); }
        internal override void WritePayload(Stream s) { NbtIO.WriteInt(s, BitConverter.SingleToInt32Bits(Value)); }
    }

    public class NbtByteArray : NbtTag
    {
        public byte[] Value;
        public NbtByteArray() { Value = new byte[0]; }
        public NbtByteArray(string name, byte[] value) { Name = name; Value = value ?? new byte[0]; }
        public override NbtTagType TagType { get { return NbtTagType.TAG_Byte_Array; } }
        internal override void ReadPayload(Stream s) { Value = NbtIO.ReadBytes(s, NbtIO.ReadInt(s)); }
        internal override void WritePayload(Stream s)
        {
            NbtIO.WriteInt(s, Value.Length);
            s.Write(Value, 0, Value.Length);
        }
    }

    public class NbtList : NbtTag
    {
        public List<NbtTag> Tags = new List<NbtTag>();
        public NbtTagType ListType;

        public NbtList() { }
        public NbtList(string name, IEnumerable<NbtTag> tags, NbtTagType listType)
        {
            Name = name;
            ListType = listType;
            if (tags != null) Tags.AddRange(tags);
        }

        public override NbtTagType TagType { get { return NbtTagType.TAG_List; } }

        public T Get<T>(int index) where T : NbtTag { return (T)Tags[index]; }

        internal override void ReadPayload(Stream s)
        {
            ListType = (NbtTagType)NbtIO.ReadByte(s);
            int count = NbtIO.ReadInt(s);
            Tags.Clear();
            for (int i = 0; i < count; i++)
            {
                NbtTag tag = Create(ListType);
                tag.ReadPayload(s);
                Tags.Add(tag);
            }
        }

        internal override void WritePayload(Stream s)
        {
            foreach (NbtTag tag in Tags)
                if (tag.TagType != ListType) throw new InvalidOperationException("NbtList '" + Name + "' of " + ListType + " holds a " + tag.TagType);
            s.WriteByte((byte)ListType);
            NbtIO.WriteInt(s, Tags.Count);
            foreach (NbtTag tag in Tags) tag.WritePayload(s);
        }
    }

    public class NbtCompound : NbtTag
    {
        public List<NbtTag> Tags = new List<NbtTag>();

        public NbtCompound() { }
        public NbtCompound(string name) { Name = name; }

        public override NbtTagType TagType { get { return NbtTagType.TAG_Compound; } }

        // The first tag of that name, or null when there is none.
        public T Get<T>(string name) where T : NbtTag
        {
            foreach (NbtTag tag in Tags)
                if (tag.Name == name) return (T)tag;
            return null;
        }

        internal override void ReadPayload(Stream s)
        {
            Tags.Clear();
            while (true)
            {
                NbtTagType type = (NbtTagType)NbtIO.ReadByte(s);
                if (type == NbtTagType.TAG_End) break;
                NbtTag tag = Create(type);
                tag.ReadTag(s, true);
                Tags.Add(tag);
            }
        }

        internal override void WritePayload(Stream s)
        {
            foreach (NbtTag tag in Tags) tag.WriteTag(s);
            s.WriteByte((byte)NbtTagType.TAG_End);
        }
    }
}
