// Stand-in for sllauncher.exe, the Silverlight out-of-browser launcher: hosts the app and, as nothing is drawn, is its
// screen and mouse: stdin commands show, click NAME [X Y], select NAME INDEX, quit.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Hosting;
using System.Windows.Input;
using System.Windows.Media;

namespace SlLauncher
{
    public static class Program
    {
        public static void Main()
        {
            // The hosted app is fixed at build time here; sllauncher.exe takes the installed
            // out-of-browser app to run from its command line.
            AppHost host = AppHost.Start(typeof(PCSpeedUpFree.App));
            // The app's own threads (CPU polling) never end, so the process ends with the window, a moment later as
            // sllauncher's teardown: work in flight, such as the error report the app sends on its way out, gets through.
            new Thread(() =>
            {
                host.WaitForExit(Timeout.InfiniteTimeSpan);
                Thread.Sleep(1000);
                Environment.Exit(0);
            }) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    host.Invoke(() => Run(words));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            if (!host.HasExited)
                host.Invoke(() => Application.Current.MainWindow.Close());
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Run(string[] words)
        {
            UIElement root = Application.Current.MainWindow.Content;
            object target = words.Length > 1 ? Find(root, words[1]) : null;
            if (words[0] == "show")
                Show(root, 0);
            else if (words[0] == "click" && target is ButtonBase)
                ((ButtonBase)target).RaiseClick();
            else if (words[0] == "click" && target is UIElement)
            {
                // The press and release go straight to the named element, even one that is hidden
                // or covered, at 0,0 unless X and Y are given; a real mouse reaches only the
                // topmost element under the pointer, found by hit testing.
                Point p = words.Length > 3 ? new Point(double.Parse(words[2], CultureInfo.InvariantCulture), double.Parse(words[3], CultureInfo.InvariantCulture)) : new Point();
                ((UIElement)target).RaiseMouseLeftButtonDown(new MouseButtonEventArgs(p));
                ((UIElement)target).RaiseMouseLeftButtonUp(new MouseButtonEventArgs(p));
            }
            else if (words[0] == "select" && target is DataGrid)
                ((DataGrid)target).SelectedIndex = int.Parse(words[2]);
            else if (words[0] == "select" && target is Selector)
                ((Selector)target).SelectedIndex = int.Parse(words[2]);
            else if (words.Length > 1 && (words[0] == "click" || words[0] == "select"))
                Console.WriteLine("no such element: " + words[1]);
            else
                Console.WriteLine("commands: show | click NAME [X Y] | select NAME INDEX | quit");
        }

        // Through the namescope of each loaded XAML root (the UserControls) in the tree, the window's first.
        private static object Find(UIElement el, string name)
        {
            object found = el is UserControl ? ((UserControl)el).FindName(name) : null;
            for (int i = 0; found == null && el != null && i < VisualTreeHelper.GetChildrenCount(el); i++)
                found = Find(VisualTreeHelper.GetChild(el, i) as UIElement, name);
            return found;
        }

        private static void Show(UIElement el, int depth)
        {
            if (el == null || el.Visibility == Visibility.Collapsed || el.Opacity == 0)
                return;
            string indent = new string(' ', depth * 2);
            string name = ((FrameworkElement)el).Name;
            Console.WriteLine(indent + el.GetType().Name + (string.IsNullOrEmpty(name) ? "" : " " + name) + Describe(el));
            DataGrid grid = el as DataGrid;
            if (grid != null && grid.ItemsSource != null)
            {
                int row = 0;
                foreach (object item in grid.ItemsSource)
                    Console.WriteLine(indent + "  " + (row == grid.SelectedIndex ? "*" : " ") + "[" + row++ + "]" + string.Join(" |", grid.Columns.Select(c => Cell(c, item))));
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(el); i++)
                Show(VisualTreeHelper.GetChild(el, i) as UIElement, depth + 1);
        }

        private static string Describe(object o)
        {
            Window window = Application.Current.MainWindow;
            if (o == window.Content)
                return " window=" + window.WindowState + " drags=" + window.DragMoveCount;
            if (o is ComponentArt.Silverlight.DataVisualization.Charting.XYChart)
                return Chart((ComponentArt.Silverlight.DataVisualization.Charting.XYChart)o);
            if (o is TextBlock)
                return " \"" + ((TextBlock)o).Text + "\"";
            if (o is ToggleButton)
                return (((ToggleButton)o).IsChecked == true ? " [x]" : " [ ]") + Text(((ToggleButton)o).Content);
            if (o is ContentControl)
                return Text(((ContentControl)o).Content);
            if (o is RangeBase)
                return " value=" + ((RangeBase)o).Value;
            if (o is Selector)
            {
                Selector s = (Selector)o;
                IEnumerable items = s.ItemsSource ?? s.Items;
                return " selected=" + s.SelectedIndex + " items:" + string.Join(" |", items.Cast<object>().Select(i => i is ContentControl ? Text(((ContentControl)i).Content) : Text(i)));
            }
            if (o is DataGrid)
                return " selected=" + ((DataGrid)o).SelectedIndex + " columns:" + string.Join(" |", ((DataGrid)o).Columns.Select(c => Text(c.Header)));
            // An element moved from its place (e.g. a highlight) shows its offset.
            TranslateTransform move = o is UIElement ? ((UIElement)o).RenderTransform as TranslateTransform : null;
            return move == null ? "" : string.Format(CultureInfo.InvariantCulture, " at {0},{1}", move.X, move.Y);
        }

        // The X range and the points (XPath=YPath of the first series) the chart holds.
        private static string Chart(ComponentArt.Silverlight.DataVisualization.Charting.XYChart chart)
        {
            IEnumerable items = chart.DataSource as IEnumerable ?? new object[0];
            string y = chart.Series.Count > 0 ? chart.Series[0].YPath : null;
            return " range=" + Value(chart.ActualXRangeStart) + ".." + Value(chart.ActualXRangeEnd) + " data:" + string.Join(" |", items.Cast<object>()
                .Select(i => " " + Value(i.GetType().GetProperty(chart.XPath).GetValue(i)) + "=" + Value(y == null ? null : i.GetType().GetProperty(y).GetValue(i))));
        }

        private static string Value(object o)
        {
            return o is DateTime ? ((DateTime)o).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        private static string Text(object o)
        {
            return o == null || o is UIElement ? "" : " \"" + o + "\"";
        }

        // A row's cell: the column's binding path read from the item, or its template's content bound to the item.
        private static string Cell(DataGridColumn column, object item)
        {
            DataGridBoundColumn bound = column as DataGridBoundColumn;
            if (bound != null && bound.Binding != null && bound.Binding.Path != null)
            {
                object value = item;
                foreach (string part in bound.Binding.Path.Path.Split('.', StringSplitOptions.RemoveEmptyEntries))
                    value = value == null ? null : value.GetType().GetProperty(part).GetValue(value);
                return Text(value);
            }
            DataGridTemplateColumn template = column as DataGridTemplateColumn;
            FrameworkElement content = template == null || template.CellTemplate == null ? null : template.CellTemplate.LoadContent() as FrameworkElement;
            if (content == null)
                return "";
            content.DataContext = item;
            return Describe(content);
        }
    }
}
