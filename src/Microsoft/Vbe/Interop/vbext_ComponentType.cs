/*
 * Declares component kinds as an embedded COM enum; its gapped values (1 to 3, 11, 100) must match
 * the type library, so renumbering breaks interop.
 */
namespace Microsoft.Vbe.Interop
{
  using System;
  using System.Runtime.InteropServices;

  [TypeIdentifier("0002e157-0000-0000-c000-000000000046", "Microsoft.Vbe.Interop.vbext_ComponentType")]
  [Guid("BE39F3D5-1B13-11D0-887F-00A0C90F2744")]
  public enum vbext_ComponentType
  {
    vbext_ct_StdModule = 1,
    vbext_ct_ClassModule = 2,
    vbext_ct_MSForm = 3,
    vbext_ct_ActiveXDesigner = 11,
    vbext_ct_Document = 100
  }
}
