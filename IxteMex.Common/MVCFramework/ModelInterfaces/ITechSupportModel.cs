using System;
using System.Windows.Media.Imaging;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// State of the tech-support screen with a QR code and a browser page.
    /// </summary>
    public interface ITechSupportModel
    {
        String Host { get; }

        bool ShowProgressBar { get; set; }

        bool HideBrowser { get; set; }

        BitmapSource QrCodeImage { get; set; }

        Uri Url { get; set; }
    }
}
