// Stand-in for the Silverlight SDK DataGrid family (System.Windows.Controls.Data.dll, xmlns "sdk"):
// keeps columns, items and the selection; draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace System.Windows.Controls
{
    public enum DataGridSelectionMode
    {
        Extended,
        Single
    }

    public enum DataGridLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }

    public struct DataGridLength
    {
        public DataGridLength(double value) : this(value, DataGridLengthUnitType.Pixel)
        {
        }

        public DataGridLength(double value, DataGridLengthUnitType type)
        {
            Value = value;
            UnitType = type;
        }

        public static DataGridLength Auto
        {
            get { return new DataGridLength(1, DataGridLengthUnitType.Auto); }
        }

        public double Value { get; }
        public DataGridLengthUnitType UnitType { get; }
        public bool IsStar
        {
            get { return UnitType == DataGridLengthUnitType.Star; }
        }
    }

    public abstract class DataGridColumn : DependencyObject
    {
        public object Header { get; set; }
        public DataGridLength Width { get; set; } = DataGridLength.Auto;
    }

    public abstract class DataGridBoundColumn : DataGridColumn
    {
        public Binding Binding { get; set; }
    }

    public class DataGridTextColumn : DataGridBoundColumn
    {
    }

    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate CellTemplate { get; set; }
    }

    public class DataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(DataGrid), new PropertyMetadata(OnItemsSourceChanged));

        private object selectedItem;

        public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();
        public bool AutoGenerateColumns { get; set; } = true;
        public bool IsReadOnly { get; set; }
        public DataGridSelectionMode SelectionMode { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value))
                    return;
                object old = selectedItem;
                selectedItem = value;
                var removed = old == null ? new object[0] : new[] { old };
                var added = value == null ? new object[0] : new[] { value };
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed, added));
            }
        }

        public int SelectedIndex
        {
            get
            {
                int i = 0;
                if (selectedItem != null && ItemsSource != null)
                    foreach (object item in ItemsSource)
                    {
                        if (Equals(item, selectedItem))
                            return i;
                        i++;
                    }
                return -1;
            }
            set
            {
                object item = null;
                int i = 0;
                if (value >= 0 && ItemsSource != null)
                    foreach (object o in ItemsSource)
                        if (i++ == value)
                        {
                            item = o;
                            break;
                        }
                SelectedItem = item;
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGrid)d).SelectedItem = null;
        }
    }
}
