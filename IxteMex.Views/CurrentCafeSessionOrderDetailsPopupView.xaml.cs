/*
 * Code-behind that loads its markup on construction; the class is left unsealed, so it can be
 * subclassed.
 */
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public partial class CurrentCafeSessionOrderDetailsPopupView : View
    {
        public CurrentCafeSessionOrderDetailsPopupView()
        {
            InitializeComponent();
        }
    }
}
