// Stand-in for Silverlight 5's value types in System.Windows (System.Windows.dll): Thickness, CornerRadius, Point,
// GridLength, Duration, FontWeight(s), FontStyle(s).
using System;

namespace System.Windows
{
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius)
        {
        }

        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
        {
        }

        /// <summary>
        /// Any value is stored here without a check, unlike the library's GridLength, which throws
        /// ArgumentException for a negative, NaN or infinite length.
        /// </summary>
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }

        public bool IsAuto
        {
            get { return GridUnitType == GridUnitType.Auto; }
        }

        public bool IsStar
        {
            get { return GridUnitType == GridUnitType.Star; }
        }
    }

    public struct Duration
    {
        private readonly int kind; // 0 time span, 1 automatic, 2 forever
        private readonly TimeSpan timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            this.timeSpan = timeSpan;
            kind = 0;
        }

        private Duration(int kind)
        {
            this.kind = kind;
            timeSpan = TimeSpan.Zero;
        }

        public static Duration Automatic
        {
            get { return new Duration(1); }
        }

        public static Duration Forever
        {
            get { return new Duration(2); }
        }

        public bool HasTimeSpan
        {
            get { return kind == 0; }
        }

        internal bool IsForever
        {
            get { return kind == 2; }
        }

        public TimeSpan TimeSpan
        {
            get
            {
                if (kind != 0)
                    throw new InvalidOperationException("Duration has no TimeSpan.");
                return timeSpan;
            }
        }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }

        public override string ToString()
        {
            return kind == 1 ? "Automatic" : kind == 2 ? "Forever" : timeSpan.ToString();
        }
    }

    public struct FontWeight
    {
        internal FontWeight(int weight, string name)
        {
            Weight = weight;
            Name = name;
        }

        internal int Weight { get; private set; }
        private string Name { get; set; }

        public override bool Equals(object obj)
        {
            return obj is FontWeight && ((FontWeight)obj).Weight == Weight;
        }

        public override int GetHashCode()
        {
            return Weight;
        }

        public override string ToString()
        {
            return Name ?? "Normal";
        }
    }

    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight(400, "Normal"); } }
        public static FontWeight Bold { get { return new FontWeight(700, "Bold"); } }
        public static FontWeight ExtraBlack { get { return new FontWeight(950, "ExtraBlack"); } }
    }

    public struct FontStyle
    {
        internal FontStyle(int style)
        {
            Style = style;
        }

        internal int Style { get; private set; }

        public override string ToString()
        {
            return Style == 2 ? "Italic" : "Normal";
        }
    }

    public static class FontStyles
    {
        public static FontStyle Normal { get { return new FontStyle(0); } }
        public static FontStyle Italic { get { return new FontStyle(2); } }
    }
}
