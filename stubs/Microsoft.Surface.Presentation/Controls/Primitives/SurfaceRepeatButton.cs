// Stand-in for Microsoft.Surface.Presentation.Controls.Primitives.SurfaceRepeatButton of the Microsoft Surface SDK: a plain System.Windows.Controls.Primitives.RepeatButton.
namespace Microsoft.Surface.Presentation.Controls.Primitives
{
    public class SurfaceRepeatButton : System.Windows.Controls.Primitives.RepeatButton
    {
    }
}
