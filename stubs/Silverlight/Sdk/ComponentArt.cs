// Stand-in for the ComponentArt Silverlight DataVisualization pieces the app uses: XYChart keeps its
// data and X range, DashboardPanel holds one child, DoubleAnimator drives a dependency property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace ComponentArt.Silverlight.DataVisualization.Common
{
    public class DashboardPanel : ContentControl
    {
    }
}

namespace ComponentArt.Silverlight.DataVisualization.Charting
{
    public class LineSeries : DependencyObject
    {
        public string YPath { get; set; }
    }

    public class Axis
    {
        public bool UseReferenceValue { get; set; }
    }

    public class AxisCollection
    {
        private readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis>();

        public Axis this[string name]
        {
            get
            {
                Axis axis;
                if (!axes.TryGetValue(name, out axis))
                    axes[name] = axis = new Axis();
                return axis;
            }
        }
    }

    [ContentProperty("Series")]
    public class XYChart : Control
    {
        public ObservableCollection<LineSeries> Series { get; } = new ObservableCollection<LineSeries>();
        public AxisCollection Axes { get; } = new AxisCollection();
        public string XPath { get; set; }
        public object DataSource { get; set; }
        public object XRangeStart { get; set; }
        public object XRangeEnd { get; set; }

        // The set range, else the smallest/largest XPath value of the data, else null.
        public object ActualXRangeStart
        {
            get { return XRangeStart ?? DataExtreme(-1); }
        }

        public object ActualXRangeEnd
        {
            get { return XRangeEnd ?? DataExtreme(1); }
        }

        private object DataExtreme(int sign)
        {
            var items = DataSource as IEnumerable;
            if (items == null || string.IsNullOrEmpty(XPath))
                return null;
            IComparable best = null;
            foreach (object item in items)
            {
                PropertyInfo p = item?.GetType().GetProperty(XPath);
                var x = p?.GetValue(item) as IComparable;
                if (x != null && (best == null || Math.Sign(x.CompareTo(best)) == sign))
                    best = x;
            }
            return best;
        }
    }
}

namespace ComponentArt.Silverlight.DataVisualization.Utils
{
    public class DoubleAnimator
    {
        private DispatcherTimer timer;

        public DependencyObject TargetObject { get; set; }
        public string TargetProperty { get; set; }
        public double From { get; set; }
        public double To { get; set; }

        // Sets From at once, then steps on the UI thread through a DispatcherTimer and ends exactly at To.
        public void Animate(TimeSpan duration)
        {
            FieldInfo field = null;
            for (Type t = TargetObject.GetType(); t != null && field == null; t = t.BaseType)
                field = t.GetField(TargetProperty + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
            var dp = (DependencyProperty)field.GetValue(null);
            timer?.Stop();
            if (duration <= TimeSpan.Zero)
            {
                TargetObject.SetValue(dp, To);
                return;
            }
            TargetObject.SetValue(dp, From);
            Stopwatch clock = Stopwatch.StartNew();
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(40) };
            timer.Tick += (s, e) =>
            {
                double f = clock.Elapsed.TotalMilliseconds / duration.TotalMilliseconds;
                if (f >= 1)
                {
                    timer.Stop();
                    TargetObject.SetValue(dp, To);
                }
                else
                    TargetObject.SetValue(dp, From + (To - From) * f);
            };
            timer.Start();
        }
    }
}
