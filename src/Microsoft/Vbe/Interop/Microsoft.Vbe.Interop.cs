/*
 * Declares an embedded, type-equivalent COM interface whose single property, the active project,
 * is read and written through dispatch ID 201, passing projects as COM interface pointers.
 */
namespace Microsoft.Vbe.Interop
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [ComImport]
  [TypeIdentifier]
  [Guid("0002E166-0000-0000-C000-000000000046")]
  public interface VBE : Application
  {
    [DispId(201)]
    VBProject ActiveVBProject
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(201)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
      // [In] marshals the assigned project only toward the COM object; nothing is copied back to
      // the caller.
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(201)]
      [param: In]
      [param: MarshalAs(UnmanagedType.Interface)]
      set;
    }
  }
}
