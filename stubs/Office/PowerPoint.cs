// Stand-in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): the
// interfaces with the members the add-in calls, and classes that hold presentations in memory.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application
    {
        Presentation ActivePresentation { get; }
        string Version { get; }
    }

    public interface Presentation
    {
        string Name { get; }
        string FullName { get; }
    }

    /// <summary>PowerPoint itself: its open presentations.</summary>
    public class ApplicationClass : ComObject, Application
    {
        public List<PresentationClass> Presentations { get; } = new List<PresentationClass>();
        public PresentationClass ActivePresentation { get; internal set; }
        Presentation Application.ActivePresentation => ActivePresentation;
        public string Version => "16.0";
    }

    public class PresentationClass : ComObject, Presentation
    {
        public string FullName { get; set; }
        public string Name => System.IO.Path.GetFileName(FullName);
    }
}
