/*
 * Checks once, in the static constructor, whether Type.GetType resolves a looked-up type name, and
 * caches the answer; any exception during the lookup counts as unavailable.
 */
using System;

internal static class TypeAvailability
{
    private static readonly bool isAvailable;

    static TypeAvailability()
    {
        try
        {
            TypeAvailability.isAvailable = Type.GetType(StringLookup.GetString(-2064160815)) != null;
        }
        catch
        {
            TypeAvailability.isAvailable = false;
        }
    }

    public static bool IsAvailable()
    {
        return TypeAvailability.isAvailable;
    }
}
