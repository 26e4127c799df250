// Stand-in for the Silverlight 5 out-of-browser host's runtime part (not a Silverlight API): AppHost runs an app
// on its own UI thread as sllauncher did.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Messaging;
using System.Windows.Threading;

namespace System.Windows.Hosting
{
    public sealed class AppHost
    {
        private static AppHost current;
        private readonly ManualResetEventSlim created = new ManualResetEventSlim();
        private readonly ManualResetEventSlim exited = new ManualResetEventSlim();
        private Dispatcher dispatcher;
        private Exception startError;

        private AppHost()
        {
        }

        public Application App { get; private set; }

        public bool HasExited
        {
            get { return exited.IsSet; }
        }

        // Starts the UI thread, creates the app and raises Startup on it, then returns; Loaded and the pump follow on that thread.
        public static AppHost Start(Type appType)
        {
            var host = new AppHost();
            var thread = new Thread(() => host.Run(appType)) { IsBackground = true, Name = "UI thread" };
            thread.Start();
            host.created.Wait();
            if (host.startError != null)
                ExceptionDispatchInfo.Capture(host.startError).Throw();
            return host;
        }

        private void Run(Type appType)
        {
            current = this;
            dispatcher = new Dispatcher(Thread.CurrentThread);
            dispatcher.UnhandledException = Report;
            Dispatcher.Main = dispatcher;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
            try
            {
                try
                {
                    App = (Application)Activator.CreateInstance(appType);
                }
                catch (TargetInvocationException ex)
                {
                    // The app's ctor attaches UnhandledException before loading its XAML; failures after that go there.
                    if (Application.Current == null || Application.Current.GetType() != appType)
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    App = Application.Current;
                    created.Set();
                    Report(ex.InnerException);
                }
            }
            catch (Exception ex)
            {
                startError = ex;
                exited.Set();
                created.Set();
                return;
            }
            App.MainWindow.ClosedInternal += (s, e) => dispatcher.Shutdown();
            if (!App.MainWindow.IsClosed)
                Guard(App.RaiseStartup);
            if (!App.MainWindow.IsClosed && App.RootVisual != null)
            {
                App.MainWindow.Content = App.RootVisual;
                var root = App.RootVisual as FrameworkElement;
                if (root != null)
                    dispatcher.BeginInvoke(root.RaiseLoaded);
            }
            // Start returns once Startup has run and Loaded is queued, so what the host invokes next follows Loaded.
            created.Set();
            if (!App.MainWindow.IsClosed)
                dispatcher.Run();
            try
            {
                App.RaiseExit();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Exception in Application.Exit: " + ex);
            }
            dispatcher.Shutdown();
            LocalMessageReceiver.ReleaseAll();
            exited.Set();
        }

        // An exception from app code called by the runtime: Application.UnhandledException, else the app closes.
        private void Report(Exception ex)
        {
            bool handled = false;
            try
            {
                handled = App.RaiseUnhandledException(ex);
            }
            catch (Exception inHandler)
            {
                Console.Error.WriteLine("Exception in Application.UnhandledException: " + inHandler);
            }
            if (!handled)
            {
                Console.Error.WriteLine("Unhandled exception: " + ex);
                App.MainWindow.Close();
            }
        }

        // Runs an event handler the runtime raises; without a running host the exception goes to the caller.
        internal static void Guard(Action raise)
        {
            AppHost host = current;
            if (host == null || host.App == null || host.HasExited || !host.dispatcher.CheckAccess())
            {
                raise();
                return;
            }
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                host.Report(ex);
            }
        }

        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        // Runs func on the UI thread and waits for it; its exception is rethrown here.
        public T Invoke<T>(Func<T> func)
        {
            if (dispatcher.CheckAccess())
                return func();
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            dispatcher.BeginInvoke(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                done.Set();
            });
            if (WaitHandle.WaitAny(new[] { done.WaitHandle, exited.WaitHandle }) == 1 && !done.IsSet)
                throw new InvalidOperationException("The application has exited.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public bool WaitForExit(TimeSpan timeout)
        {
            return exited.Wait(timeout);
        }
    }
}
