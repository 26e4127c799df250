// Stand-in for Silverlight 5's System.Windows.Input (System.Windows.dll): mouse and key event arguments, with public
// constructors so a host can raise input (see UIElement.RaiseMouseLeftButtonDown and friends).
using System;

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        private readonly Point position;

        public MouseEventArgs(Point position)
        {
            this.position = position;
        }

        // Nothing is laid out, so the position is the same relative to any element.
        public Point GetPosition(UIElement relativeTo)
        {
            return position;
        }
    }

    public sealed class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButtonEventArgs(Point position) : base(position)
        {
        }

        public bool Handled { get; set; }
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }
        public bool Handled { get; set; }
    }

    public enum Key
    {
        None = 0,
        Back = 1,
        Tab = 2,
        Enter = 3,
        Shift = 4,
        Ctrl = 5,
        Alt = 6,
        Escape = 8,
        Space = 9,
        Delete = 19,
        Unknown = 255
    }
}
