// Stand-in for Microsoft.Surface.Presentation.Controls.Primitives.SurfaceToggleButton of the Microsoft Surface SDK: a plain System.Windows.Controls.Primitives.ToggleButton.
namespace Microsoft.Surface.Presentation.Controls.Primitives
{
    public class SurfaceToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }
}
