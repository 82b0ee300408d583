/*
 * Decides whether to show the tech support page in a browser or as a QR code, depending on whether
 * the support host answers a ping. On construction, a 300 ms timer and an asynchronous ping start
 * together. If neither Url nor QrCodeImage has been set when the timer fires, the progress bar is
 * shown. When the ping finishes, the progress bar is hidden and a support address is built from
 * the license hardware id and the restaurant's CRM id. That address becomes Url when the host
 * answered, or is encoded into QrCodeImage when it did not.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace IxteMex.Model
{
	internal sealed class TechSupportModel : DisposableModelBase<TechSupportModel>, ITechSupportModel
	{
		public bool ShowProgressBar
		{
			get { return (bool) GetValue(ShowProgressBarProperty); }
			set { SetValue(ShowProgressBarProperty, value); }
		}

		public bool HideBrowser
		{
			get { return (bool) GetValue(HideBrowserProperty); }
			set { SetValue(HideBrowserProperty, value); }
		}

		public BitmapSource QrCodeImage
		{
			get { return (BitmapSource)GetValue(QrCodeImageProperty); }
			set { SetValue(QrCodeImageProperty, value); }
		}

		public Uri Url
		{
			get { return (Uri) GetValue(UrlProperty); }
			set { SetValue(UrlProperty, value); }
		}

		public string Host => "techsupport.example";

		public static readonly DependencyProperty ShowProgressBarProperty = Register(o => o.ShowProgressBar);
		public static readonly DependencyProperty HideBrowserProperty = Register(o => o.HideBrowser);
		public static readonly DependencyProperty QrCodeImageProperty = Register(o => o.QrCodeImage);
		public static readonly DependencyProperty UrlProperty = Register(o => o.Url);

		private readonly DispatcherTimer progressBarTimer = new DispatcherTimer();

		public TechSupportModel()
		{
			progressBarTimer.Interval = TimeSpan.FromMilliseconds(300);
			progressBarTimer.Tick += OnProgressBarTimerTick;
			// The timer is started before the check, so the progress bar appears only when the
			// check takes longer than 300 ms.
			progressBarTimer.Start();
			ShowBrowserOrQrCode();
		}

		protected override void DisposeCore()
		{
			progressBarTimer.Tick -= OnProgressBarTimerTick;
			base.DisposeCore();
		}

		private void OnProgressBarTimerTick(object sender, EventArgs e)
		{
			// Stopping on the first tick makes the timer fire at most once.
			progressBarTimer.Stop();
			if (Url == null && QrCodeImage == null)
			{
				ShowProgressBar = true;
			}
		}
		
		private async void ShowBrowserOrQrCode()
		{
			// The method is async void, so the constructor returns at once and the rest runs after
			// the ping completes, which can take up to the 10 s timeout.
			var isHostAvailable = await IsHostPingable(Host);

			// Stopping the timer here keeps a late tick from showing the progress bar after the
			// result has arrived.
			progressBarTimer.Stop();
			ShowProgressBar = false;

			var hwid = Services.License.GetLicenseHardwareId();
			var restarauntCrmId = Services.Config.RestarauntDepartment.CrmId;
			var techSupportUri = new Uri($"https://{Host}/service.html?crmId={restarauntCrmId}&salt={hwid}");

			// Exactly one of Url and QrCodeImage is set, which decides whether the view shows the
			// browser or the code.
			if (isHostAvailable)
			{
				Url = techSupportUri;
			}
			else
			{
				QrCodeImage = GenerateQrCode(techSupportUri.ToString());
			}
		}
		
		private static async Task<bool> IsHostPingable(string host)
		{
			using (var pinger = new Ping())
			{
				try
				{
					const int timeoutInMs = 10000; // 10s
					var reply = await pinger.SendPingAsync(host, timeoutInMs);

					// A null reply and any status other than Success, such as a timeout, count as
					// unavailable.
					return reply?.Status == IPStatus.Success;
				}
				catch (PingException)
				{
					// A failed ping sends the caller down the QR-code path instead of propagating
					// the error.
					return false;
				}
			}
		}

		public static BitmapSource GenerateQrCode(string contents)
		{
			var qrCode = new BarcodeWriter
			{
				Format = BarcodeFormat.QR_CODE,
				Options = new QrCodeEncodingOptions
				{
					Height = 3,
					Width = 3,
					Margin = 1
				}
			};

			// The intermediate bitmap is disposed once it has been converted to a BitmapSource.
			using (var bitmap = qrCode.Write(contents))
			{
				return bitmap.ToBitmapSource();
			}
		}
	}
}
