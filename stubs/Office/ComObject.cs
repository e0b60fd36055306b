// Part of the Office interop stand-in: what COM's late binding gives the code through `dynamic`.
using System;
using System.Dynamic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Office
{
    /// <summary>
    /// Base of the stand-in objects. COM lets late-bound code call an indexed property like a
    /// method (<c>sheet.Range("A1")</c>, <c>sheet.Cells(1, 2)</c>); this binds such calls to the
    /// property's indexer.
    /// </summary>
    public abstract class ComObject : DynamicObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;
            object value = GetType().GetProperty(binder.Name)?.GetValue(this);
            PropertyInfo item = value?.GetType().GetProperty("Item");
            if (item == null) return false;
            ParameterInfo[] parameters = item.GetIndexParameters();
            object[] all = new object[parameters.Length];
            for (int i = 0; i < all.Length; i++) all[i] = i < args.Length ? args[i] : Type.Missing;
            result = item.GetValue(value, all);
            return true;
        }

        /// <summary>Whether an optional COM argument was left out.</summary>
        public static bool Absent(object value) => value == null || value is Missing;
    }

    /// <summary>An indexed property of a COM interface, as <c>obj.Prop[a, b]</c>.</summary>
    public sealed class Indexed<T>
    {
        private readonly Func<object, object, T> getter;
        private readonly Action<object, object, T> setter;

        public Indexed(Func<object, object, T> getter, Action<object, object, T> setter = null)
        {
            this.getter = getter;
            this.setter = setter;
        }

        [IndexerName("Item")]
        public T this[object Index1, object Index2 = null]
        {
            get => getter(Index1, Index2);
            set => setter(Index1, Index2, value);
        }
    }
}
