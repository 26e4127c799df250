// Stand-in for Silverlight 5's core controls (System.Windows.dll, System.Windows.Controls[.Primitives]): panels,
// content controls, text, buttons, toggle buttons, ComboBox and Slider; they keep values and raise events, draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Hosting;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        /// <summary>
        /// IsEnabled and the font values are plain properties here and are not inherited through
        /// the tree. Disabling a control leaves the controls inside it enabled, so their RaiseClick
        /// still runs. In Silverlight a disabled control disables its descendants, and font values
        /// flow down to children that set none.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public double FontSize { get; set; } = 11;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ContentProperty)
                ReplaceChild(oldValue, newValue);
        }

        internal override IEnumerable<DependencyObject> GetVisualChildren()
        {
            var child = Content as UIElement;
            return child == null ? Enumerable.Empty<DependencyObject>() : new DependencyObject[] { child };
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), null);

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ContentProperty)
                ReplaceChild(oldValue, newValue);
        }

        internal override IEnumerable<DependencyObject> GetVisualChildren()
        {
            return Content == null ? Enumerable.Empty<DependencyObject>() : new DependencyObject[] { Content };
        }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.ReplaceChild(null, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            owner.ReplaceChild(this[index], item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            owner.ReplaceChild(this[index], null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                owner.ReplaceChild(item, null);
            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);

        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        internal override IEnumerable<DependencyObject> GetVisualChildren()
        {
            return Children;
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Collection<RowDefinition> RowDefinitions { get; } = new Collection<RowDefinition>();
        public Collection<ColumnDefinition> ColumnDefinitions { get; } = new Collection<ColumnDefinition>();

        public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetRowSpan(FrameworkElement element) { return (int)element.GetValue(RowSpanProperty); }
        public static void SetRowSpan(FrameworkElement element, int value) { element.SetValue(RowSpanProperty, value); }
        public static int GetColumnSpan(FrameworkElement element) { return (int)element.GetValue(ColumnSpanProperty); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.SetValue(ColumnSpanProperty, value); }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);

        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), null);
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), null);

        public UIElement Child
        {
            get { return (UIElement)GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ChildProperty)
                ReplaceChild(oldValue, newValue);
        }

        internal override IEnumerable<DependencyObject> GetVisualChildren()
        {
            return Child == null ? Enumerable.Empty<DependencyObject>() : new DependencyObject[] { Child };
        }
    }

    /// <summary>
    /// XAML content sets Text here; Silverlight's TextBlock takes its content as Inlines (Run and
    /// LineBreak elements), which this stub does not have.
    /// </summary>
    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public double FontSize { get; set; } = 11;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; }
        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
        public TextTrimming TextTrimming { get; set; }
    }

    public sealed class ItemCollection : Collection<object>
    {
        private readonly FrameworkElement owner;

        internal ItemCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            owner.ReplaceChild(null, item);
        }

        protected override void RemoveItem(int index)
        {
            owner.ReplaceChild(this[index], null);
            base.RemoveItem(index);
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), null);

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        /// <summary>
        /// Items still accepts Add calls while ItemsSource is set, and ItemsView then ignores those
        /// items; Silverlight makes Items read-only in that state and throws
        /// InvalidOperationException on such an add.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        // The items shown: ItemsSource when set, else Items.
        internal IList ItemsView
        {
            get { return ItemsSource == null ? (IList)Items : ItemsSource.Cast<object>().ToList(); }
        }
    }

    public class ComboBoxItem : ContentControl
    {
    }

    public class ComboBox : Selector
    {
    }

    public class Slider : RangeBase
    {
        public Slider()
        {
            Maximum = 10;
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        protected override void OnToggle()
        {
            IsChecked = true;
        }

        // Checking one unchecks the others of its group (same GroupName under the same root, else same parent).
        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnValueChanged(dp, oldValue, newValue);
            if (dp != IsCheckedProperty || !Equals(newValue, true))
                return;
            DependencyObject scope = Parent;
            if (!string.IsNullOrEmpty(GroupName))
                while (scope is FrameworkElement && ((FrameworkElement)scope).Parent != null)
                    scope = ((FrameworkElement)scope).Parent;
            foreach (RadioButton other in Descendants(scope).OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName && (GroupName != null || other.Parent == Parent))
                    other.IsChecked = false;
        }

        private static IEnumerable<DependencyObject> Descendants(DependencyObject d)
        {
            var el = d as UIElement;
            if (el == null)
                yield break;
            foreach (DependencyObject child in el.GetVisualChildren().ToList())
            {
                yield return child;
                foreach (DependencyObject x in Descendants(child))
                    yield return x;
            }
        }
    }

    public class CheckBox : ToggleButton
    {
    }

    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), null);

        public static void SetToolTip(DependencyObject element, object value) { element.SetValue(ToolTipProperty, value); }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        // Test/host hook: a user's click (toggle buttons toggle first); ignored while disabled.
        public void RaiseClick()
        {
            if (!IsEnabled)
                return;
            AppHost.Guard(() =>
            {
                OnToggle();
                Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            });
        }

        protected virtual void OnToggle()
        {
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Flips only between true and false, and a null IsChecked counts as unchecked, so it
        /// becomes true. No Checked or Unchecked events are raised. Silverlight's ToggleButton
        /// raises those events and, with IsThreeState, cycles through null.
        /// </summary>
        protected override void OnToggle()
        {
            IsChecked = IsChecked != true;
        }
    }

    public abstract class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), null);

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
    }

    public abstract class Selector : ItemsControl
    {
        private object selectedItem;

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return selectedItem; }
            set { Select(ItemsView.Contains(value) ? value : null); }
        }

        public int SelectedIndex
        {
            get { return selectedItem == null ? -1 : ItemsView.IndexOf(selectedItem); }
            set
            {
                IList view = ItemsView;
                Select(value >= 0 && value < view.Count ? view[value] : null);
            }
        }

        // A new ItemsSource clears the selection.
        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ItemsSourceProperty)
                Select(null);
        }

        // Raises SelectionChanged only for a real change.
        private void Select(object item)
        {
            if (Equals(item, selectedItem))
                return;
            object old = selectedItem;
            selectedItem = item;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old },
                item == null ? new object[0] : new[] { item }));
        }
    }
}
