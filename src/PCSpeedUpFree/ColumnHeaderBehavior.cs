/*
 * Copies a bindable Header value onto the DataGrid column that the behavior is attached to. The
 * value is pushed once in OnAttached, and again by the change callback each time it changes
 * afterwards. A change made before attachment is dropped by the callback but still held by the
 * property, so OnAttached picks it up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PCSpeedUpFree
{
    /// <summary>
    /// DataGrid表头绑定行为
    /// </summary>
    public class ColumnHeaderBehavior : Behavior<DataGridColumn>
    {
        public const string HeaderPropertyName = "Header";
        public static readonly DependencyProperty HeaderProperty
            = DependencyProperty.Register(HeaderPropertyName, typeof(object), typeof(ColumnHeaderBehavior), new PropertyMetadata(HandleHeaderChanged));
        public object Header
        {
            get
            {
                return GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// Returns early while no column is attached, because there is nowhere to write yet.
        /// </summary>
        private static void HandleHeaderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var behavior = obj as ColumnHeaderBehavior;
            if (behavior == null || behavior.AssociatedObject == null)
                return;

            behavior.AssociatedObject.Header = args.NewValue;
        }

        protected override void OnAttached()
        {
            if (AssociatedObject == null)
                return;

            AssociatedObject.Header = Header;

            base.OnAttached();
        }

        /// <summary>
        /// Only defers to the base, so the column keeps the header that was last copied to it.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
