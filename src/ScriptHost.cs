using System;
using System.IO;

/// <summary>
/// The protector's host of protected method bodies. The bodies are not part of this build: the
/// proxy runs nothing and says so.
/// </summary>
public static class ScriptHost
{
    public static Stream OpenResourceStream() => Stream.Null;

    public static Proxy GetProxy() => new Proxy();

    public sealed class Proxy
    {
        private static NotSupportedException NotInBuild() => new NotSupportedException("受保护的方法体不在此构建中");

        public void aej(Stream resource, string key, object[] args) => throw NotInBuild();

        public object ail(Stream resource, string key, object[] args) => throw NotInBuild();

        public void Invoke(Stream resource, string key, object[] args) => throw NotInBuild();
    }
}
