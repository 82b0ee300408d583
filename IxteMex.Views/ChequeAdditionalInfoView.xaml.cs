/*
 * Code-behind for an additional cheque info view. The constructor only loads its layout from XAML.
 */
#region

using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public partial class ChequeAdditionalInfoView {
        public ChequeAdditionalInfoView() {
            InitializeComponent();
        }
    }
}
