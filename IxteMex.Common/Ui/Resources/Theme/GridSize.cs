/*
 * A Resource type for grid sizes, holding only a name and a value.
 */
namespace IxteMex.Common.Ui.Resources.Theme
{
    public sealed class GridSize : Resource
    {
        public GridSize()
        {
        }

        public GridSize(string name, string value) :
            base(name, value)
        {
        }
    }
}
