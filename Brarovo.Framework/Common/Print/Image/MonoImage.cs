using System;
using System.Collections;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;

namespace Brarovo.Framework.Common.Print.Image
{
    /// <summary>A black-and-white image as a printer prints it: one bit a dot.</summary>
    public sealed class MonoImage
    {
        private readonly BitArray dots;

        /// <param name="isBlack">Whether the dot at (x, y) is black; it is read once for each dot.</param>
        public MonoImage(int width, int height, Func<int, int, bool> isBlack)
        {
            if (width < 0)
                throw new ArgumentOutOfRangeException(nameof(width), width, "The width cannot be negative.");
            if (height < 0)
                throw new ArgumentOutOfRangeException(nameof(height), height, "The height cannot be negative.");
            if (isBlack == null)
                throw new ArgumentNullException(nameof(isBlack));
            Width = width;
            Height = height;
            dots = new BitArray(width * height);
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                    dots[y * width + x] = isBlack(x, y);
            Metrics = new ElementMetrics(width, height);
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>The size of the image with its margins as set by the one who made it.</summary>
        public ElementMetrics Metrics { get; set; }

        /// <summary>True for a black dot; dots outside the image are white.</summary>
        public bool IsBlackAt(int x, int y) => x >= 0 && y >= 0 && x < Width && y < Height && dots[y * Width + x];
    }
}
