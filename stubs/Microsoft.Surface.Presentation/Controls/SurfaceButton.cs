// Stand-in for Microsoft.Surface.Presentation.Controls.SurfaceButton of the Microsoft Surface SDK: a plain System.Windows.Controls.Button.
namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceButton : System.Windows.Controls.Button
    {
    }
}
