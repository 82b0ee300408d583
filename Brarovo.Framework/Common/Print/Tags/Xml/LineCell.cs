namespace Brarovo.Framework.Common.Print.Tags.Xml
{
    /// <summary>A cell filled with a line of the given symbols.</summary>
    public class LineCell : Cell
    {
        public LineCell(string symbols)
            : base(new Line(symbols))
        {
        }
    }
}
