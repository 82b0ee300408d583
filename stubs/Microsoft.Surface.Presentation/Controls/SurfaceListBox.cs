// Stand-in for Microsoft.Surface.Presentation.Controls.SurfaceListBox of the Microsoft Surface SDK: a plain System.Windows.Controls.ListBox.
namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceListBox : System.Windows.Controls.ListBox
    {
    }
}
