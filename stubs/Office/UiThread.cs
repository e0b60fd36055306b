// Part of the Office stand-in: the message loop of Office's UI thread, on which ribbon callbacks
// run and to which the add-in's async callbacks return.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.Office
{
    /// <summary>
    /// Runs posted work on the thread that calls <see cref="RunUntilIdle"/>, and counts the async
    /// void callbacks still running, so a host can wait until every started job has finished.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int pending;

        /// <summary>Makes this the current thread's context, as Office's UI thread has one.</summary>
        public static UiThread Install()
        {
            var context = new UiThread();
            SetSynchronizationContext(context);
            return context;
        }

        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            queue.Add((_ => { }, null));
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        [DllImport("libuser32.so")]
        private static extern uint GetWindowLong(IntPtr window, int index);

        /// <summary>Whether a user can close the window: a click-through overlay (extended style
        /// WS_EX_TRANSPARENT, kept by the user32 stand-in) takes no input, so nothing waits for it.</summary>
        private static bool TakesInput(Form form) => (GetWindowLong(form.Handle, -20) & 32) == 0;

        /// <summary>Runs posted work and window messages for at least the given milliseconds and then until no
        /// async callback is running and no window a user can close is shown (a window closed while it loads
        /// stays open, unseen, under Mono).</summary>
        public void RunUntilIdle(int milliseconds = 0)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds || Volatile.Read(ref pending) > 0 || queue.Count > 0
                || Application.OpenForms.Cast<Form>().Any(f => f.Visible && TakesInput(f)))
            {
                if (queue.TryTake(out var work, 20)) work.Item1(work.Item2);
                Application.DoEvents();
            }
        }
    }
}
