using System;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class RestaurantSectionTable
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

        public ITable Table { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Angle { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
