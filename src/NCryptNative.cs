/*
 * Declares ncrypt.dll functions for opening a key storage provider, importing a key blob and
 * encrypting. Its safe handle types free provider and key objects through NCryptFreeObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;

internal static class NCryptNative
{
	[DllImport("ncrypt.dll")]
	public static extern uint NCryptFreeObject(IntPtr p0);

	[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
	public static extern uint NCryptImportKey(NCryptNative.SafeProviderHandle p0, IntPtr p1, string p2, IntPtr p3, out NCryptNative.SafeKeyHandle p4, [MarshalAs(UnmanagedType.LPArray)] byte[] p5, int p6, uint p7);

	[DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
	public static extern uint NCryptOpenStorageProvider(out NCryptNative.SafeProviderHandle p0, string p1, uint p2);

	[DllImport("ncrypt.dll")]
	public static extern uint NCryptEncrypt(NCryptNative.SafeKeyHandle p0, [MarshalAs(UnmanagedType.LPArray)] byte[] p1, int p2, IntPtr p3, [MarshalAs(UnmanagedType.LPArray)] byte[] p4, int p5, out int p6, int p7);

	/// <summary>
	/// A nonzero status becomes an InvalidOperationException whose message is the status number.
	/// </summary>
	public static void ThrowOnError(uint status)
	{
		if (status != 0)
		{
			throw new InvalidOperationException(status.ToString());
		}
	}

	/// <summary>
	/// C# structs default to sequential layout, so these fields keep their declaration order in
	/// memory.
	/// </summary>
	public struct KeyBlobHeader
	{
		public uint Magic;

		public int ByteCount;

		public int Flags;

		public int Reserved1;

		public int Reserved2;

		public int Reserved3;
	}

	[SecurityCritical]
	public sealed class SafeKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SafeKeyHandle()
			: base(true)
		{
		}

		/// <summary>
		/// Tells the runtime the release succeeded only when NCryptFreeObject returns zero.
		/// </summary>
		protected override bool ReleaseHandle()
		{
			return NCryptNative.NCryptFreeObject(base.handle) == 0;
		}

		/// <summary>
		/// Only a zero handle counts as invalid here, unlike the base class, which also treats -1
		/// as invalid.
		/// </summary>
		public override bool IsInvalid
		{
			get
			{
				return base.handle == IntPtr.Zero;
			}
		}
	}

	[SecurityCritical]
	public sealed class SafeProviderHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SafeProviderHandle()
			: base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return NCryptNative.NCryptFreeObject(base.handle) == 0;
		}

		/// <summary>
		/// Uses the same rule as the key handle: only a zero handle is invalid.
		/// </summary>
		public override bool IsInvalid
		{
			get
			{
				return base.handle == IntPtr.Zero;
			}
		}
	}
}
