// Stand-in for the Office core interop (office.dll) and the add-in connection interface
// (Extensibility.dll): only the members the add-in and its host call.
using System;

namespace Microsoft.Office.Core
{
    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
        object Context { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>A ribbon control as Office hands it to a callback.</summary>
    public class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public string Tag { get; set; }
        public object Context { get; set; }
    }

    /// <summary>The ribbon as Office hands it to onLoad; counts its invalidations.</summary>
    public class RibbonUI : IRibbonUI
    {
        public int Invalidations { get; private set; }
        public void Invalidate() => Invalidations++;
    }
}

namespace Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup = 0, ext_cm_Startup = 1 }
    public enum ext_DisconnectMode { ext_dm_HostShutdown = 0, ext_dm_UserClosed = 1 }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
    }
}
