using System;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A table on a section schema, with its place, layer, rotation and size.
    /// </summary>
    [Serializable]
    public sealed class RestaurantSectionTable
    {
        public RestaurantSectionTable(ITable table, int x, int y, int z, double angle, int width, int height)
        {
            Table = table;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public ITable Table { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int Z { get; private set; }

        public double Angle { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
