// Stand-in for Silverlight 5's application model (System.Windows.dll): Application, the out-of-browser Window,
// Deployment and MessageBox (which prints and records its text instead of blocking).
using System;
using System.Windows.Hosting;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            MainWindow = new Window();
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public Window MainWindow { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlRuntimeLoader.Load(component, resourceLocator);
        }

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        // Returns whether the app's handler marked the exception handled.
        internal bool RaiseUnhandledException(Exception ex)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }

    // The out-of-browser main window; it shows Content (the RootVisual) and records what the app asks of it.
    public sealed class Window : DependencyObject
    {
        internal Window()
        {
        }

        public UIElement Content { get; internal set; }
        public WindowState WindowState { get; set; }
        public bool IsClosed { get; private set; }
        public int DragMoveCount { get; private set; }

        internal event EventHandler ClosedInternal;

        public void Close()
        {
            if (IsClosed)
                return;
            IsClosed = true;
            ClosedInternal?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// DragMove only counts its calls in DragMoveCount; in Silverlight it starts moving the
        /// out-of-browser window with the mouse.
        /// </summary>
        public void DragMove()
        {
            DragMoveCount++;
        }
    }

    public sealed class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        OK = 1
    }

    public sealed class MessageBox
    {
        private MessageBox()
        {
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>
        /// Always returns OK, for OKCancel as well; Silverlight's MessageBox returns Cancel when
        /// the user dismisses an OKCancel box that way.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
