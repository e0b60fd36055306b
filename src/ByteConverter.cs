/*
 * Converts 32- and 64-bit integers and floating values to and from little-endian byte order. Each
 * method uses BitConverter directly when the host is little-endian and otherwise splits or
 * assembles bytes by shifting, so the byte layout is little-endian on every host.
 */
using System;
using System.IO;

internal static class ByteConverter
{
    public static void WriteInt32LittleEndian(int value, byte[] buffer, int offset)
    {
        // The least significant byte goes first, e.g. 0x01020304 is written as 04 03 02 01; the
        // buffer needs four bytes from offset.
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    public static void WriteInt64LittleEndian(long value, byte[] buffer, int offset)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
        buffer[offset + 4] = (byte)(value >> 32);
        buffer[offset + 5] = (byte)(value >> 40);
        buffer[offset + 6] = (byte)(value >> 48);
        buffer[offset + 7] = (byte)(value >> 56);
    }

    public static byte[] GetInt32Bytes(int value)
    {
        if (BitConverter.IsLittleEndian)
            return BitConverter.GetBytes(value);
        byte[] buffer = new byte[4];
        ByteConverter.WriteInt32LittleEndian(value, buffer, 0);
        return buffer;
    }

    public static byte[] GetInt64Bytes(long value)
    {
        if (BitConverter.IsLittleEndian)
            return BitConverter.GetBytes(value);
        byte[] buffer = new byte[8];
        ByteConverter.WriteInt64LittleEndian(value, buffer, 0);
        return buffer;
    }

    public static int ReadInt32(byte[] buffer, int offset)
    {
        if (BitConverter.IsLittleEndian)
            return BitConverter.ToInt32(buffer, offset);
        // Each byte is shifted into place and OR-ed in; the top byte shifted by 24 lands in the
        // sign bit, so 0xFF there gives a negative result.
        return (int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
    }

    public static long ReadInt64(byte[] buffer, int offset)
    {
        if (BitConverter.IsLittleEndian)
            return BitConverter.ToInt64(buffer, offset);
        // Bytes are widened to long before shifting because C# masks an int shift count to five
        // bits, so a shift of 32 or more on an int would wrap instead of reaching the upper half.
        return (long)(uint)buffer[offset] | (long)(uint)buffer[offset + 1] << 8 | (long)(uint)buffer[offset + 2] << 16 | (long)(uint)buffer[offset + 3] << 24 | (long)(uint)buffer[offset + 4] << 32 | (long)(uint)buffer[offset + 5] << 40 | (long)(uint)buffer[offset + 6] << 48 | (long)(uint)buffer[offset + 7] << 56;
    }

    public static float ReadSingle(byte[] buffer, int offset)
    {
        // Both conditions must hold to use BitConverter; otherwise the four bytes are read through
        // BinaryReader, which decodes little-endian on any host.
        if (BitConverter.IsLittleEndian && FloatSupport.IsNative)
            return BitConverter.ToSingle(buffer, offset);
        // The MemoryStream covers exactly the four bytes at offset and is read-only; closing the
        // reader also closes the stream.
        BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer, offset, 4, false));
        float single = binaryReader.ReadSingle();
        binaryReader.Close();
        return single;
    }

    public static double ReadDouble(byte[] buffer, int offset)
    {
        if (BitConverter.IsLittleEndian && DoubleSupport.IsNative)
            return BitConverter.ToDouble(buffer, offset);
        BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer, offset, 8, false));
        double number = binaryReader.ReadDouble();
        binaryReader.Close();
        return number;
    }
}
