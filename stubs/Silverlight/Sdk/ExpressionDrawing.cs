// Stand-in for the Blend SDK drawing pieces (Microsoft.Expression.Drawing.dll): the Arc shape keeps
// its angles and thickness; nothing is drawn.
using System.Windows;
using System.Windows.Shapes;
using Microsoft.Expression.Media;

namespace Microsoft.Expression.Media
{
    public enum UnitType
    {
        Pixel,
        Percent
    }
}

namespace Microsoft.Expression.Shapes
{
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc), new PropertyMetadata(0d, null));
        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc), new PropertyMetadata(90d, null));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness { get; set; }
        public UnitType ArcThicknessUnit { get; set; }
    }
}

namespace Microsoft.Expression.Drawing.Core
{
    // The app only imports this namespace (StartupManagerControl.xaml.cs); it needs one public type.
    public static class GeometryHelper
    {
    }
}
