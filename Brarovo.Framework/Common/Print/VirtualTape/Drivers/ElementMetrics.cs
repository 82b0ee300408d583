namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The size a printed element takes, in dots, and the margins around it.</summary>
    public struct ElementMetrics
    {
        public static readonly ElementMetrics Empty = new ElementMetrics(0, 0);

        public ElementMetrics(int width, int height, int marginLeft = 0, int marginRight = 0, int marginTop = 0, int marginBottom = 0)
        {
            Width = width;
            Height = height;
            MarginLeft = marginLeft;
            MarginRight = marginRight;
            MarginTop = marginTop;
            MarginBottom = marginBottom;
        }

        public int Width { get; }

        public int Height { get; }

        public int MarginLeft { get; }

        public int MarginRight { get; }

        public int MarginTop { get; }

        public int MarginBottom { get; }

        public int HeightWithMargins => MarginTop + Height + MarginBottom;

        public ElementMetrics AddHeight(int height) =>
            new ElementMetrics(Width, Height + height, MarginLeft, MarginRight, MarginTop, MarginBottom);

        public ElementMetrics AddMarginBottom(int margin) =>
            new ElementMetrics(Width, Height, MarginLeft, MarginRight, MarginTop, MarginBottom + margin);

        public ElementMetrics AddMarginsVert(int marginTop, int marginBottom) =>
            new ElementMetrics(Width, Height, MarginLeft, MarginRight, MarginTop + marginTop, MarginBottom + marginBottom);

        public ElementMetrics AddMargins(int marginLeft, int marginRight, int marginTop, int marginBottom) =>
            new ElementMetrics(Width, Height, MarginLeft + marginLeft, MarginRight + marginRight, MarginTop + marginTop, MarginBottom + marginBottom);

        public override string ToString() => Width + "x" + Height;
    }
}
