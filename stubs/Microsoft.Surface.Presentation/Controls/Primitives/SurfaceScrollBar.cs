// Stand-in for Microsoft.Surface.Presentation.Controls.Primitives.SurfaceScrollBar of the Microsoft Surface SDK: a plain System.Windows.Controls.Primitives.ScrollBar.
namespace Microsoft.Surface.Presentation.Controls.Primitives
{
    public class SurfaceScrollBar : System.Windows.Controls.Primitives.ScrollBar
    {
    }
}
