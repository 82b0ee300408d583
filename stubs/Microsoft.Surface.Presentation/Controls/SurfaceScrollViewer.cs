// Stand-in for Microsoft.Surface.Presentation.Controls.SurfaceScrollViewer of the Microsoft Surface SDK: a plain System.Windows.Controls.ScrollViewer.
namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceScrollViewer : System.Windows.Controls.ScrollViewer
    {
    }
}
