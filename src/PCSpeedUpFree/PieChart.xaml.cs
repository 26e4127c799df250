/*
 * Draws a three-slice pie chart from a three-element Data array. It fills three arcs defined in
 * XAML with gradient brushes and overlays text labels on a canvas. Constructing the control or
 * assigning Data redraws everything. The canvas is cleared, and then either a placeholder with a
 * question mark and a no-data label is shown, or each arc gets its share of 360 degrees. Labels
 * are placed with Pie.GetPoint and offset by the radius into canvas coordinates.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSpeedUpFree.Resources;
namespace PCSpeedUpFree
{
    /// <summary>
    /// 扇形图
    /// </summary>
    public partial class PieChart : UserControl
    {
        public PieChart()
        {
            InitializeComponent();
            DrawPieChart();
        }

        /// <summary>
        /// The array is held as given. Changing its elements in place does not redraw; only
        /// assigning Data does.
        /// </summary>
        private double[] _data;
        public double[] Data
        {
            get { return _data; }
            set { _data = value; DrawPieChart(); }
        }

        /// <summary>
        /// 绘制扇形图上的文字
        /// </summary>
        private void DrawPieLabel(string text, double radius, double startAngle, double wedgeAngle)
        {
            TextBlock textblock = new TextBlock();
            textblock.Text = text;
            textblock.Foreground = new SolidColorBrush(Colors.Black);
            textblock.FontSize = 12;
            textblock.FontWeight = FontWeights.ExtraBlack;
            textblock.TextWrapping = TextWrapping.Wrap;
            textblock.TextAlignment = TextAlignment.Center;

            textblock.Width = 90;

            //确定文字添加坐标位置
            Point pt = Pie.GetPoint(startAngle + wedgeAngle / 2, radius * 3 / 5);
            // pt lies at the wedge's middle angle, three fifths of the way out, which is 54 for
            // radius 90. Adding the radius moves it to canvas coordinates with the center at
            // (radius, radius). The no-data label is shifted further left and up than the value
            // labels.
            if (text == StringLangs.NoData)
            {
                Canvas.SetLeft(textblock, pt.X + radius - 55);
                Canvas.SetTop(textblock, pt.Y + radius - 35);
            }
            else
            {
                Canvas.SetLeft(textblock, pt.X + radius - 45);
                Canvas.SetTop(textblock, pt.Y + radius - 12);
            }

            // Labels accumulate on the canvas until DrawPieChart clears it on the next redraw.
            canvas.Children.Add(textblock);
        }

        /// <summary>
        /// 绘制扇形图
        /// </summary> 
        private void DrawPieChart()
        {
            //清空元素
            canvas.Children.Clear();
            // The radius is used only for label placement; the arcs' own size is not set here.
            double radius = 90;

            // A null array, one that is not exactly three long, or one that is all zeros shows the
            // placeholder. The all-zero check also keeps the total used as a divisor below from
            // being zero.
            if (Data == null || Data.Length != 3 || (Data[0] == 0 && Data[1] == 0 && Data[2] == 0))
            {
                //绘制无数据图
                arc1.StartAngle = 0;
                // The first arc becomes a full yellow circle, while the other two collapse because
                // their start equals their end.
                arc1.EndAngle = 360;
                arc1.Fill = CreateRadialGradientBrush(Colors.Yellow, 0.0, Color.FromArgb(255, 246, 188, 12), 1.0);


                arc2.StartAngle = 0;
                arc2.EndAngle = 0;

                arc3.StartAngle = 0;
                arc3.EndAngle = 0;

                //绘制"?"形图标
                TextBlock textblock = new TextBlock();
                textblock.Text = "?";
                textblock.Foreground = new SolidColorBrush(Colors.Black);
                textblock.FontSize = 64;
                textblock.FontWeight = FontWeights.ExtraBlack;
                textblock.TextWrapping = TextWrapping.Wrap;
                textblock.TextAlignment = TextAlignment.Center;

                textblock.Width = 60;

                // The question mark sits at a fixed canvas position that does not depend on the
                // radius.
                Canvas.SetLeft(textblock, 50);
                Canvas.SetTop(textblock, 30);

                canvas.Children.Add(textblock);

                //无数据
                DrawPieLabel(StringLangs.NoData, radius, 90, 180);
                // Returning here skips the slice math, which needs a valid three-element array.
                return;
            }

            // Data[0], Data[1] and Data[2] drive the run, pause and delay slices, in that order,
            // each as a share of their sum. For example, {2, 1, 1} has a total of 4, so run is
            // 180° (50%), pause is 90° (25%) and delay is 90° (25%).
            double dScannedFiles = Data[0], dCleanedFiles = Data[1], dFilesToBeCleaned = Data[2];
            double dRunAngle = dScannedFiles * 360 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);
            double dRunPercent = dScannedFiles * 100 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);
            arc1.StartAngle = 0;
            arc1.EndAngle = dRunAngle;
            arc1.Fill = CreateRadialGradientBrush(Colors.Green, 0.0, Color.FromArgb(255, 42, 188, 44), 1.0);


            double dPauseAngle = dCleanedFiles * 360 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);
            double dPausePercent = dCleanedFiles * 100 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);

            // Each arc starts where the previous one ends, so together the three sweep the whole
            // circle.
            arc2.StartAngle = dRunAngle;
            arc2.EndAngle = arc2.StartAngle + dPauseAngle;
            arc2.Fill = CreateRadialGradientBrush(Colors.Red, 0.0, Color.FromArgb(255, 188, 40, 40), 1.0);


            // This value is an angle in degrees, while dFilesToBeCleanedPercent is the percentage.
            double dFilesToBeCleanedAngle = dFilesToBeCleaned * 360 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);
            double dFilesToBeCleanedPercent = dFilesToBeCleaned * 100 / (dScannedFiles + dFilesToBeCleaned + dCleanedFiles);
            arc3.StartAngle = dRunAngle + dPauseAngle;
            arc3.EndAngle = arc3.StartAngle + dFilesToBeCleanedAngle;
            arc3.Fill = CreateRadialGradientBrush(Colors.Yellow, 0.0, Color.FromArgb(255, 246, 188, 12), 1.0);

            //如果不是0,才画图和文字
            if (dRunPercent >= 0.01)
            {
                //添加"7%"文字
                DrawPieLabel(StringLangs.Run + "\n" + dRunPercent.ToString("0.##") + "%",
                    radius, 0, dRunAngle);
            }
            // A slice below 0.01 percent gets no label, which also skips empty slices. The "0.##"
            // format shows at most two decimals, so 33.333 appears as 33.33.
            if (dPausePercent >= 0.01)
            {
                //添加"7%"文字
                DrawPieLabel(StringLangs.Pause + "\n" + dPausePercent.ToString("0.##") + "%",
                    radius, dRunAngle, dPauseAngle);
            }
            // Unlike run and pause, this slice's label uses the Delay text.
            if (dFilesToBeCleanedPercent >= 0.01)
            {
                //添加百分比文字
                DrawPieLabel(
                    StringLangs.Delay + "\n" + dFilesToBeCleanedPercent.ToString("0.##") + "%",
                    radius, dRunAngle + dPauseAngle, dFilesToBeCleanedAngle);
            }
        }

        /// <summary>
        /// 设置渐变颜色
        /// </summary>
        private RadialGradientBrush CreateRadialGradientBrush(
         Color color1, double offset1,
         Color color2, double offset2)
        {
            // Create the brush.
            RadialGradientBrush brush = new RadialGradientBrush();

            // Create the first color stop.
            GradientStop gradstop = new GradientStop();
            // Offset 0 is the brush's origin, at its center by default, and 1 is its edge. So
            // color1 fills the middle and fades to color2 at the rim, as the callers pass 0.0 and
            // 1.0.
            gradstop.Color = color1;
            gradstop.Offset = offset1;
            brush.GradientStops.Add(gradstop);

            // Create the second color stop.
            gradstop = new GradientStop();
            gradstop.Color = color2;
            gradstop.Offset = offset2;
            brush.GradientStops.Add(gradstop);

            // Each call builds a new brush, so no arc shares a brush instance with another.
            return brush;
        } 
    }
}
