/*
 * A Shape that holds its radius, start angle, wedge angle and center as dependency properties.
 * Each property's change callback invalidates measurement, so layout runs again. The static
 * GetPoint maps an angle in degrees to a point on a circle around the origin. Zero degrees lies at
 * the top, and on screen, where y grows downward, angles increase clockwise. PieChart uses
 * GetPoint to place its wedge labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCSpeedUpFree
{
    /// <summary>
    /// 扇形图 为了自动刷新扇形图
    /// </summary>
    class Pie : Shape
    {
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("RadiusProperty", typeof(double), typeof(Pie),
            new PropertyMetadata(0.0, new PropertyChangedCallback(RadiusProperty_Changed)));

        /// <summary>
        /// The property is registered on Pie, so the object whose value changed is expected to be a
        /// Pie. Invalidating its measure makes it lay out again with the new value.
        /// </summary>
        private static void RadiusProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            element.InvalidateMeasure();
        }
        public double Radius
        {
            set { SetValue(RadiusProperty, value); }
            get { return (double)GetValue(RadiusProperty); }
        }



        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngleProperty", typeof(double), typeof(Pie),
            new PropertyMetadata(0.0, new PropertyChangedCallback(StartAngleProperty_Changed)));

        private static void StartAngleProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            element.InvalidateMeasure();
        }
        public double StartAngle
        {
            set { SetValue(StartAngleProperty, value); }
            get { return (double)GetValue(StartAngleProperty); }
        }




        public static readonly DependencyProperty WedgeAngleProperty = DependencyProperty.Register("WedgeAngleProperty", typeof(double), typeof(Pie),
            new PropertyMetadata(0.0, new PropertyChangedCallback(WedgeAngleProperty_Changed)));

        private static void WedgeAngleProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            element.InvalidateMeasure();
        }
        public double WedgeAngle
        {
            set { SetValue(WedgeAngleProperty, value); }
            get { return (double)GetValue(WedgeAngleProperty); }
        }



        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("CenterProperty", typeof(Point), typeof(Pie),
            new PropertyMetadata(new Point(0, 0), new PropertyChangedCallback(CenterProperty_Changed)));

        private static void CenterProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            element.InvalidateMeasure();
        }
        public Point Center
        {
            set { SetValue(CenterProperty, value); }
            get { return (Point)GetValue(CenterProperty); }
        }

        /// <summary>
        /// 将角度转换为圆上的点
        /// </summary>
        public static Point GetPoint(double angle, double radius)
        {
            // Subtracting 90 turns angle 0 to point upward. For example, angle 0 with radius 10
            // gives (0, -10), and angle 90 gives (10, 0), to the right of center.
            double d = (angle - 90) * Math.PI / 180;

            double x = radius * Math.Cos(d);
            double y = radius * Math.Sin(d);

            // The point is relative to the circle's center, so callers must add the center's
            // position. PieChart adds the radius.
            return new Point(x, y);
        }
    }
}
