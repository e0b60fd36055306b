/*
 * Attribute applied at most once per module, holding one integer Version.
 */
using System;

[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
[ClassMarker]
internal sealed class ModuleVersionAttribute : Attribute
{
  public readonly int Version;

	public ModuleVersionAttribute(int version)
	{
		Version = version;
	}
}
