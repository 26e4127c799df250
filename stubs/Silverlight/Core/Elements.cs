// Stand-in for Silverlight 5's element base classes (System.Windows.dll): UIElement, FrameworkElement, the
// element tree (Parent, visual children), namescopes, resources and routed input events; no layout, no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Hosting;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        /// <summary>
        /// Settable here so the host hooks can fill it in; in Silverlight it is read-only and set
        /// by the runtime.
        /// </summary>
        public object OriginalSource { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum TextWrapping
    {
        Wrap = 2,
        NoWrap = 1
    }

    public enum TextAlignment
    {
        Center,
        Left,
        Right,
        Justify
    }

    public enum TextTrimming
    {
        None,
        CharacterEllipsis,
        WordEllipsis
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Transform RenderTransform
        {
            get { return (Transform)GetValue(RenderTransformProperty); }
            set { SetValue(RenderTransformProperty, value); }
        }

        /// <summary>
        /// This is a plain property here, but Silverlight backs it with
        /// RenderTransformOriginProperty, so here it cannot be bound, styled or animated.
        /// </summary>
        public Point RenderTransformOrigin { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseButtonEventHandler MouseRightButtonDown;
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Does nothing here; in Silverlight it marks the element for a new measure pass in the
        /// next layout.
        /// </summary>
        public void InvalidateMeasure()
        {
        }

        internal virtual IEnumerable<DependencyObject> GetVisualChildren()
        {
            return Enumerable.Empty<DependencyObject>();
        }

        // Test/host hooks: input as the user gives it, bubbling up the Parent chain until Handled; a handler's
        // exception goes to Application.UnhandledException.
        public void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Bubble(e, el => el.MouseLeftButtonDown);
        }

        public void RaiseMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            Bubble(e, el => el.MouseLeftButtonUp);
        }


        private void Bubble(MouseButtonEventArgs e, Func<UIElement, MouseButtonEventHandler> handler)
        {
            e.OriginalSource = this;
            AppHost.Guard(() =>
            {
                // Bubbling follows FrameworkElement.Parent, so it stops at the first element whose
                // Parent is unset or is not a FrameworkElement; Silverlight routes along the
                // visual tree.
                for (UIElement el = this; el != null && !e.Handled; el = (el as FrameworkElement)?.Parent as UIElement)
                    handler(el)?.Invoke(el, e);
            });
        }
    }

    public abstract class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);

        private ResourceDictionary resources;

        static FrameworkElement()
        {
            DataContextProperty.Inherits = true;
        }

        public DependencyObject Parent { get; internal set; }

        // Set on the root of a loaded XAML file: its x:Names (case-sensitive).
        internal Dictionary<string, object> NameScopeTable { get; set; }

        internal override DependencyObject InheritanceParent
        {
            get { return Parent; }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public string Name { get; set; }

        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        /// <summary>
        /// These are plain properties here, not dependency properties as in Silverlight, so they
        /// cannot be bound or styled.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        // Nothing is laid out.
        public double ActualWidth
        {
            get { return 0; }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                    resources = new ResourceDictionary { Owner = this };
                return resources;
            }
            set
            {
                resources = value;
                if (value != null)
                    value.Owner = this;
            }
        }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            for (DependencyObject d = this; d != null; d = (d as FrameworkElement)?.Parent)
            {
                var fe = d as FrameworkElement;
                if (fe != null && fe.NameScopeTable != null)
                {
                    object found;
                    return fe.NameScopeTable.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns nothing, whereas Silverlight's SetBinding returns the BindingExpressionBase it
        /// creates.
        /// </summary>
        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            SetValue(dp, new BindingExpression(binding));
        }

        // Raises Loaded on this element, then on its visual children (the host does it through the dispatcher).
        internal void RaiseLoaded()
        {
            AppHost.Guard(() => Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this }));
            foreach (DependencyObject child in GetVisualChildren().ToList())
                (child as FrameworkElement)?.RaiseLoaded();
        }

        // Keeps Parent for a child held by a property of this element.
        internal void ReplaceChild(object oldChild, object newChild)
        {
            var o = oldChild as FrameworkElement;
            if (o != null && o.Parent == this)
                o.Parent = null;
            var n = newChild as FrameworkElement;
            if (n != null)
                n.Parent = this;
        }
    }

    public class ResourceDictionary : DependencyObject, IEnumerable
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        private FrameworkElement owner;

        internal FrameworkElement Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                foreach (object v in items.Values)
                    Adopt(v);
            }
        }

        public object this[object key]
        {
            get
            {
                object v;
                return items.TryGetValue(key, out v) ? v : null;
            }
            set
            {
                items[key] = value;
                Adopt(value);
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(object key, object value)
        {
            items.Add(key, value);
            Adopt(value);
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        // A storyboard kept in an element's resources resolves its TargetNames from that element.
        private void Adopt(object value)
        {
            var sb = value as Storyboard;
            if (sb != null && sb.Scope == null)
                sb.Scope = owner;
        }
    }

    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    // The loader sets Factory to build a new copy of the template's tree.
    public class DataTemplate : FrameworkTemplate
    {
        internal Func<DependencyObject> Factory { get; set; }

        public DependencyObject LoadContent()
        {
            return Factory == null ? null : Factory();
        }
    }
}
