/*
 * Three one-way WPF value converters that turn a bound value into a render object for a gauge: a
 * colour becomes a radial gradient brush, and a size becomes a rotate-then-translate transform
 * group. Each Convert casts its input straight to the expected type, so a null or wrongly typed
 * value throws. Each ConvertBack throws, so the converters only support source-to-target bindings.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace PCSpeedUpFree
{
    /// <summary>
    /// Converter that builds the background gradient brush from a color
    /// </summary>
    public class BackgroundColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Builds a fresh brush on every call from two stops: the bound colour and a fixed opaque
        /// grey at the outer edge.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or not a Color.
            Color color = (Color)value;
            RadialGradientBrush brush = new RadialGradientBrush();
            GradientStop firstStop = new GradientStop();
            // The bound colour fills almost the whole radius, and the grey stop at the edge leaves
            // only a thin rim.
            firstStop.Offset = 0.982;
            firstStop.Color = color;


            GradientStop secondStop = new GradientStop();
            secondStop.Color = Color.FromArgb(255, 175, 178, 176);
            secondStop.Offset = 1;

            brush.GradientStops.Add(firstStop);
            brush.GradientStops.Add(secondStop);

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter for positioning the center of the Gauge pointer
    /// </summary>
    public class PointerCenterConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Shifts the pointer right by half the bound height, so a height of 200 gives a
        /// translation X of 100.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double height = (double)value;
            TransformGroup myTransformGroup = new TransformGroup();
            RotateTransform rotate = new RotateTransform();
            TranslateTransform translate = new TranslateTransform();
            translate.X = height / 2;
            // The rotation is added first with its default angle of 0, so it has no effect until
            // its Angle is set; the group applies its children in order, rotating before
            // translating.
            myTransformGroup.Children.Add(rotate);
            myTransformGroup.Children.Add(translate);
            return myTransformGroup;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter for positioning the RangeIndicatorLight
    /// </summary>
    public class RangeIndicatorLightPositionConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Moves the light down by the bound value unchanged, so an input of 35 gives a translation
        /// Y of 35, after an identity rotation.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double top = (double)value;
            TransformGroup myTransformGroup = new TransformGroup();
            RotateTransform rotate = new RotateTransform();
            TranslateTransform translate = new TranslateTransform();
            translate.Y = top;
            myTransformGroup.Children.Add(rotate);
            myTransformGroup.Children.Add(translate);
            return myTransformGroup;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
