/*
 * Defines the tech support screen: a host, a URL, a QR code image, and flags for progress bar and
 * browser visibility.
 */
using System;
using System.Windows.Media.Imaging;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ITechSupportModel : IDisposable
    {
        string Host { get; }

        bool ShowProgressBar { get; set; }

        bool HideBrowser { get; set; }

        BitmapSource QrCodeImage { get; set; }
        
        Uri Url { get; set; }
    }
}
