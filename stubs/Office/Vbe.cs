// Part of the Office interop stand-in: the rest of the VBA editor's interop (Microsoft.Vbe.Interop)
// beside the two declarations in src/Microsoft/Vbe/Interop, and the VBA project Word holds:
// modules with their code, no VBA engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Vbe.Interop
{
    public interface Application { }

    public interface VBProject
    {
        VBComponents VBComponents { get; }
    }

    public interface VBComponents : IEnumerable
    {
        VBComponent Add(vbext_ComponentType ComponentType);
        void Remove(VBComponent VBComponent);
    }

    public interface VBComponent
    {
        string Name { get; set; }
        CodeModule CodeModule { get; }
    }

    public interface CodeModule
    {
        void AddFromString(string String);
    }

    /// <summary>The editor with its one project of modules.</summary>
    public class VBEClass : VBE, VBProject, VBComponents
    {
        public VBProject ActiveVBProject { get => this; set { } }
        public VBComponents VBComponents => this;
        public readonly List<VBComponentClass> Components = new List<VBComponentClass>();

        public VBComponent Add(vbext_ComponentType ComponentType)
        {
            var component = new VBComponentClass { Name = "Module" + (Components.Count + 1) };
            Components.Add(component);
            return component;
        }

        /// <summary>Whether a module declares the Sub (VBA names ignore case).</summary>
        public bool HasSub(string Name) => Components.Any(c => Regex.IsMatch(c.Code.ToString(), @"\bSub\s+" + Regex.Escape(Name) + @"\b", RegexOptions.IgnoreCase));

        public void Remove(VBComponent VBComponent) => Components.Remove((VBComponentClass)VBComponent);
        public IEnumerator GetEnumerator() => Components.GetEnumerator();
    }

    public class VBComponentClass : VBComponent, CodeModule
    {
        public string Name { get; set; }
        public CodeModule CodeModule => this;
        public readonly StringBuilder Code = new StringBuilder();
        public void AddFromString(string String) => Code.AppendLine(String);
    }
}
