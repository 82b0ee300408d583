// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): its points, vectors, sizes and rectangles.
namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public static Vector operator -(Point point1, Point point2) => new Vector(point1.X - point2.X, point1.Y - point2.Y);
    }

    public struct Vector
    {
        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Length => Math.Sqrt(X * X + Y * Y);

        public static Vector operator +(Vector vector1, Vector vector2) => new Vector(vector1.X + vector2.X, vector1.Y + vector2.Y);
    }

    public struct Size
    {
        private double width;
        private double height;

        public Size(double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and Height must be non-negative.");
            this.width = width;
            this.height = height;
        }

        // Empty: both sides negative infinity.
        public static Size Empty { get; } = new Size { width = double.NegativeInfinity, height = double.NegativeInfinity };

        public bool IsEmpty => width < 0;

        public double Width
        {
            get => width;
            set
            {
                if (IsEmpty)
                    throw new InvalidOperationException("Cannot modify this property on the Empty Size.");
                if (value < 0)
                    throw new ArgumentException("Width must be non-negative.");
                width = value;
            }
        }

        public double Height
        {
            get => height;
            set
            {
                if (IsEmpty)
                    throw new InvalidOperationException("Cannot modify this property on the Empty Size.");
                if (value < 0)
                    throw new ArgumentException("Height must be non-negative.");
                height = value;
            }
        }

        public static bool operator ==(Size size1, Size size2) => size1.width == size2.width && size1.height == size2.height;

        public static bool operator !=(Size size1, Size size2) => !(size1 == size2);

        public override bool Equals(object o) => o is Size size && (IsEmpty ? size.IsEmpty : width.Equals(size.width) && height.Equals(size.height));

        public override int GetHashCode() => IsEmpty ? 0 : width.GetHashCode() ^ height.GetHashCode();
    }

    public struct Rect
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public Rect(double x, double y, double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and Height must be non-negative.");
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Point location, Size size)
        {
            if (size.IsEmpty)
                this = Empty;
            else
                this = new Rect(location.X, location.Y, size.Width, size.Height);
        }

        public Rect(Size size)
            : this(new Point(0, 0), size) { }

        // Empty: at positive infinity, with negative infinite sides.
        public static Rect Empty { get; } = new Rect { x = double.PositiveInfinity, y = double.PositiveInfinity, width = double.NegativeInfinity, height = double.NegativeInfinity };

        public bool IsEmpty => width < 0;

        public double X => x;

        public double Y => y;

        public double Width => width;

        public double Height => height;

        public double Left => x;

        public double Top => y;

        public double Right => IsEmpty ? double.NegativeInfinity : x + width;

        public double Bottom => IsEmpty ? double.NegativeInfinity : y + height;

        public Point TopLeft => new Point(Left, Top);

        public Size Size => IsEmpty ? Size.Empty : new Size(width, height);

        public static bool operator ==(Rect rect1, Rect rect2) =>
            rect1.x == rect2.x && rect1.y == rect2.y && rect1.width == rect2.width && rect1.height == rect2.height;

        public static bool operator !=(Rect rect1, Rect rect2) => !(rect1 == rect2);

        public override bool Equals(object o) =>
            o is Rect rect && (IsEmpty ? rect.IsEmpty : x.Equals(rect.x) && y.Equals(rect.y) && width.Equals(rect.width) && height.Equals(rect.height));

        public override int GetHashCode() => IsEmpty ? 0 : x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode();
    }

    public struct Int32Rect
    {
        public Int32Rect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Int32Rect Empty { get; } = new Int32Rect();

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
