using System;

/// <summary>
/// Only one may be placed on a module, and it is not inherited.
/// </summary>
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
[MarkerAttribute2]
internal sealed class ModuleVersionAttribute2 : Attribute
{
  public readonly int Version;

	public ModuleVersionAttribute2(int version)
	{
		Version = version;
	}
}
