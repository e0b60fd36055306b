/*
 * Declares the interfaces, exceptions, settings and value wrappers through which a block cipher
 * and buffer cache work. Every member of WordCipher, CipherEngine, KeyedHash and LayerCipher that
 * would transform data throws the NotSupportedException made by ProtectorRuntime.NotInBuild.
 * CacheSettings and BlockKeys simply hold numbers. TypeHelper.GetTypeCode maps a type to the same
 * kind of integer code that the HeldValue subclasses pass to their ValueWrapper base.
 */
using System;
using System.Security.Cryptography;

// Declarations of the protector runtime's types that the top-level files use and that this build
// does not hold. The runtime stays inert: nothing here decodes a hidden string or runs a
// protected body; what would transform data throws NotSupportedException.

internal interface IBlockTransform
{
}

internal interface CipherParameters
{
}

internal interface IKeySource
{
}

internal interface IPageRecord
{
    int GetPageNumber();
    byte[] GetBuffer();
    long GetPosition();
}

internal interface IRandomBlockTransform
{
    int GetBlockSize();
    int GetIvSize();
    int TransformWithRandom(byte[] input, int inputOffset, int length, byte[] output, int outputOffset, RandomNumberGenerator random);
}

internal sealed class ProcessingException : Exception
{
    public ProcessingException(string message) : base(message)
    {
    }
}

internal static class ProtectorRuntime
{
    /// <summary>
    /// Returns the exception instead of throwing it, so callers write throw
    /// ProtectorRuntime.NotInBuild(); each call creates a new instance.
    /// </summary>
    internal static NotSupportedException NotInBuild() => new NotSupportedException("保护程序的运行时不在此构建中");
}

/// <summary>Sizes of the buffer cache: slot size, slot count, prune threshold, ring length.</summary>
internal sealed class CacheSettings
{
    /// <summary>
    /// Set once in the constructor and never changed; no value is checked, so zero or negative
    /// sizes are kept as given.
    /// </summary>
    private readonly int slotSize, slotCount, pruneThreshold, ringLength;

    public CacheSettings(int slotSize, int slotCount, int pruneThreshold, int ringLength)
    {
        this.slotSize = slotSize;
        this.slotCount = slotCount;
        this.pruneThreshold = pruneThreshold;
        this.ringLength = ringLength;
    }

    public int GetSlotSize() => slotSize;
    public int GetSlotCount() => slotCount;
    public int GetPruneThreshold() => pruneThreshold;
    public int GetRingLength() => ringLength;
}

/// <summary>The four keys of BufferCipher, one for each 4-byte quarter of a block.</summary>
internal struct BlockKeys
{
    /// <summary>
    /// A mutable struct, so assigning it copies all four keys.
    /// </summary>
    public int First;
    public int Second;
    public int Third;
    public int Fourth;
}

internal static class WordCipher
{
    public static void TransformWord(byte[] buffer, int offset, int key) => throw ProtectorRuntime.NotInBuild();
    public static void TransformTail(byte[] buffer, int offset, int key) => throw ProtectorRuntime.NotInBuild();
}

/// <summary>The byte size of one T.</summary>
internal static class ElementSize<T>
{
    /// <summary>
    /// Computed once per T from a one-element array, for example 4 for int and 8 for double.
    /// Buffer.ByteLength accepts only arrays of primitive types, so any other T makes the first
    /// access fail with a TypeInitializationException.
    /// </summary>
    public static readonly int Bytes = Buffer.ByteLength(new T[1]);
}

/// <summary>Whether floats and doubles are stored in the native byte order.</summary>
internal static class FloatSupport
{
    /// <summary>
    /// True exactly when the running machine is little-endian, and read once when the class is
    /// first used.
    /// </summary>
    public static readonly bool IsNative = BitConverter.IsLittleEndian;
}

internal static class DoubleSupport
{
    public static readonly bool IsNative = BitConverter.IsLittleEndian;
}

internal sealed class CipherEngine
{
    /// <summary>
    /// Every member throws, so Init cannot prepare the engine and no block is ever processed.
    /// </summary>
    public void Init(bool forEncryption, IKeySource key) => throw ProtectorRuntime.NotInBuild();
    public int GetInputBlockSize() => throw ProtectorRuntime.NotInBuild();
    public int GetOutputBlockSize() => throw ProtectorRuntime.NotInBuild();
    public System.Numerics.BigInteger ConvertInput(byte[] input, int offset, int length) => throw ProtectorRuntime.NotInBuild();
    public System.Numerics.BigInteger ProcessBlock(System.Numerics.BigInteger input) => throw ProtectorRuntime.NotInBuild();
    public int ConvertOutput(System.Numerics.BigInteger output, byte[] buffer, int offset) => throw ProtectorRuntime.NotInBuild();
}

/// <summary>The keyed hash of IterativeKeyDeriver.</summary>
internal sealed class KeyedHash
{
    public void SetKey(byte[] key) => throw ProtectorRuntime.NotInBuild();
    public int GetHashSize() => throw ProtectorRuntime.NotInBuild();
    public void Update(byte[] input, int offset, int length) => throw ProtectorRuntime.NotInBuild();
    public void Finish(byte[] output, int offset) => throw ProtectorRuntime.NotInBuild();
}

/// <summary>The block cipher of FiveLayerCipher.</summary>
internal sealed class LayerCipher : SymmetricAlgorithm
{
    /// <summary>
    /// The base class's parameterless CreateEncryptor and CreateDecryptor call these overloads, so
    /// they throw as well.
    /// </summary>
    public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) => throw ProtectorRuntime.NotInBuild();
    public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) => throw ProtectorRuntime.NotInBuild();
    public override void GenerateIV() => throw ProtectorRuntime.NotInBuild();
    public override void GenerateKey() => throw ProtectorRuntime.NotInBuild();
}

[AttributeUsage(AttributeTargets.All)]
internal sealed class MarkerAttribute : Attribute
{
}

/// <summary>
/// Unlike MarkerAttribute, which any target may carry, this one is allowed on classes only.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class ClassMarkerAttribute : Attribute
{
}

internal abstract class TypeTag
{
    public abstract byte GetKind();
}

internal class SignatureElement
{
}

internal class EncodedContainer
{
}

internal static class TypeHelper
{
    public static readonly Type ObjectType = typeof(object);
    public static readonly Type VoidType = typeof(void);

    /// <summary>
    /// A by-ref type such as int&amp; gives int; every other type, arrays included, comes back
    /// unchanged.
    /// </summary>
    public static Type UnwrapElement(Type type) => type.IsByRef ? type.GetElementType() : type;

    /// <summary>The wrapper kind of a type, as ValueWrapper.Wrap switches on it.</summary>
    public static int GetTypeCode(Type type)
    {
        // Enums and the primitive types tested before IsValueType must be caught first, because
        // each is a value type and would otherwise get 25. For example, int gives 1, an enum gives
        // 19, a user struct gives 25, and string, matching no test, gives 5.
        if (type == typeof(IntPtr)) return 0;
        if (type == typeof(int)) return 1;
        if (type == typeof(uint)) return 3;
        if (type == typeof(object)) return 7;
        if (type == typeof(double)) return 8;
        if (type.IsArray) return 9;
        if (typeof(System.Runtime.InteropServices.SafeHandle).IsAssignableFrom(type)) return 10;
        if (type == typeof(byte)) return 12;
        if (type == typeof(long)) return 13;
        if (type == typeof(ulong)) return 14;
        if (type == typeof(bool)) return 15;
        if (type == typeof(ushort) || type == typeof(char)) return 16;
        if (type == typeof(sbyte)) return 17;
        if (type.IsEnum) return 19;
        if (type == typeof(UIntPtr)) return 20;
        if (type == typeof(float)) return 22;
        if (type.IsValueType) return 25;
        if (type == typeof(short)) return 26;
        return 5;
    }
}

/// <summary>A wrapper that holds one value of T.</summary>
internal abstract class HeldValue<T> : ValueWrapper
{
    /// <summary>
    /// Starts at default(T), so IntValue reads 0 until a value is set; only EnumValue and
    /// ObjectItem receive a value in their constructors.
    /// </summary>
    protected T Value;

    protected HeldValue(int typeCode) : base(typeCode)
    {
    }

    public override object GetBoxedValue() => Value;

    /// <summary>
    /// A value already of type T is stored as is; anything else goes through Convert.ChangeType. So
    /// a long 5 stored in IntValue becomes 5, a long 300 stored in ByteItem throws
    /// OverflowException, and null stored in a value-type T throws InvalidCastException.
    /// </summary>
    public override void SetBoxedValue(object value) => Value = value is T held ? held : (T)Convert.ChangeType(value, typeof(T));

    public override ValueWrapper ConvertFrom(ValueWrapper source)
    {
        // Copies the source's value type before its value, then returns this wrapper so that the
        // call can be chained.
        SetValueType(source.GetValueType());
        SetBoxedValue(source.GetBoxedValue());
        return this;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so for ArrayValue, ObjectItem and the other reference-typed
    /// holders the clone shares the same object as the original.
    /// </summary>
    public override ValueWrapper Clone() => (ValueWrapper)MemberwiseClone();
}

internal sealed class IntPtrItem : HeldValue<IntPtr> { public IntPtrItem() : base(0) { } public IntPtr GetNativeValue() => Value; }
internal sealed class IntValue : HeldValue<int> { public IntValue() : base(1) { } public int GetInt32() => Value; }
internal sealed class UIntValue : HeldValue<uint> { public UIntValue() : base(3) { } public uint GetUInt32() => Value; }
internal sealed class CustomValue : HeldValue<object> { public CustomValue() : base(6) { } }
internal sealed class DoubleValue : HeldValue<double> { public DoubleValue() : base(8) { } public double GetDouble() => Value; }
internal sealed class ArrayValue : HeldValue<Array> { public ArrayValue() : base(9) { } }
internal sealed class HandleValue : HeldValue<object> { public HandleValue() : base(10) { } }
internal sealed class ByteItem : HeldValue<byte> { public ByteItem() : base(12) { } public byte GetByteValue() => Value; }
internal sealed class UInt16Value : HeldValue<ushort> { public UInt16Value() : base(16) { } public ushort GetValue() => Value; }
internal sealed class SByteValue : HeldValue<sbyte> { public SByteValue() : base(17) { } public sbyte GetValue() => Value; }
internal sealed class SingleValue : HeldValue<float> { public SingleValue() : base(22) { } public float GetSingle() => Value; }
internal sealed class Int16Value : HeldValue<short> { public Int16Value() : base(26) { } public short GetValue() => Value; }

internal sealed class EnumValue : HeldValue<Enum>
{
    public EnumValue(Enum value) : base(19) { Value = value; }
    public Enum GetValue() => Value;
}

internal sealed class ObjectItem : HeldValue<object>
{
    public ObjectItem(object value) : base(25) { Value = value; }
}
