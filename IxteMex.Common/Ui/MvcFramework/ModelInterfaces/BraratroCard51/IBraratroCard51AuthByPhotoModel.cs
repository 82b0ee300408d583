/*
 * Declares what an authorization-by-photo screen reads from its model: a settable photo, a
 * read-only guest-creation flag and whether the OK button is enabled.
 */
using System.Windows.Media.Imaging;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard51AuthByPhotoModel
    {
        bool CreateGuestIfNotFound { get; }

        bool IsOkButtonEnabled { get; }

        BitmapImage Photo { get; set; }
    }
}
