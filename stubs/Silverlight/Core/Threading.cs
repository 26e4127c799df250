// Stand-in for Silverlight 5's System.Windows.Threading (System.Windows.dll): the UI thread's FIFO Dispatcher,
// the SynchronizationContext that posts to it, and DispatcherTimer ticking on the UI thread.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal DispatcherOperation(Delegate method, object[] args)
        {
            Method = method;
            Args = args;
        }

        internal Delegate Method { get; private set; }
        internal object[] Args { get; private set; }
    }

    public sealed class Dispatcher
    {
        private static Dispatcher main;
        private readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        private readonly Thread thread;
        private bool shutDown;

        internal Dispatcher(Thread thread)
        {
            this.thread = thread;
        }

        // The app's UI dispatcher (set by AppHost; without a host, one for the first thread that asks).
        internal static Dispatcher Main
        {
            get
            {
                if (main == null)
                    Interlocked.CompareExchange(ref main, new Dispatcher(Thread.CurrentThread), null);
                return main;
            }
            set { main = value; }
        }

        // Where exceptions of queued work go (the host routes them to Application.UnhandledException).
        internal Action<Exception> UnhandledException { get; set; }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return Enqueue(new DispatcherOperation(a, null));
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            return Enqueue(new DispatcherOperation(d, args));
        }

        private DispatcherOperation Enqueue(DispatcherOperation op)
        {
            lock (queue)
            {
                if (!shutDown)
                {
                    queue.Enqueue(op);
                    Monitor.PulseAll(queue);
                }
            }
            return op;
        }

        // Runs queued work in order on the calling (UI) thread until Shutdown.
        internal void Run()
        {
            while (true)
            {
                DispatcherOperation op;
                lock (queue)
                {
                    while (queue.Count == 0 && !shutDown)
                        Monitor.Wait(queue);
                    if (shutDown)
                        return;
                    op = queue.Dequeue();
                }
                try
                {
                    var action = op.Method as Action;
                    if (action != null)
                        action();
                    else
                        op.Method.DynamicInvoke(op.Args);
                }
                catch (Exception ex)
                {
                    Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    if (UnhandledException == null)
                        ExceptionDispatchInfo.Capture(inner).Throw();
                    UnhandledException(inner);
                }
            }
        }

        // Stops Run; work still queued is dropped, later work is ignored.
        internal void Shutdown()
        {
            lock (queue)
            {
                shutDown = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        internal DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.Main;
        private Timer timer;
        private int generation;
        private int pending;
        private TimeSpan interval;

        public TimeSpan Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                if (IsEnabled)
                    Start();
            }
        }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            IsEnabled = true;
            int gen = generation;
            // The stub accepts any Interval and treats zero or a negative one as 1 ms, whereas the
            // Silverlight DispatcherTimer rejects a negative Interval with
            // ArgumentOutOfRangeException.
            TimeSpan period = interval > TimeSpan.Zero ? interval : TimeSpan.FromMilliseconds(1);
            timer = new Timer(_ => Post(gen), null, period, period);
        }

        public void Stop()
        {
            IsEnabled = false;
            generation++;
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        // One tick at a time is queued; a tick arriving after Stop is dropped.
        private void Post(int gen)
        {
            if (Interlocked.Exchange(ref pending, 1) == 1)
                return;
            dispatcher.BeginInvoke(() =>
            {
                pending = 0;
                if (IsEnabled && gen == generation)
                    Tick?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
