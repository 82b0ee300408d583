/*
 * Login screen that loops a background video from the configured path and focuses the card field
 * when it appears. Once the path is checked and turned into a URI, loading, end of playback,
 * becoming visible and resuming from sleep all call Restart, which rewinds and plays. Hiding stops
 * playback, and media errors are logged rather than thrown.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;
namespace IxteMex.Views
{
	public sealed partial class LoginView
	{
		readonly static log4net.ILog Log = LogFactory.Instance.GetLogger<LoginView>();

		public LoginView()
		{
			InitializeComponent();

			InitVideo();
		}

		private void InitVideo()
		{
			var videoPath = ServiceFactory.Instance.Config.CashServerConfig.LoginScreenVideoPath;

			Log.InfoFormat("Video path {0}.", videoPath);

			// A missing file leaves the player without a source and with no handlers attached, so
			// the video code stays idle.
			if (!File.Exists(videoPath))
			{
				Log.Warn("Video path doesn't exist.");
				return;
			}

			Uri src;
			if (!Uri.TryCreate(videoPath, UriKind.RelativeOrAbsolute, out src))
			{
				Log.Warn("Can't create Uri from path.");
				return;
			}

			videoBackground.Source = src;
			// Playback starts on the element's Loaded event, not on MediaOpened.
			videoBackground.Loaded += OnMediaOpened;
			videoBackground.MediaEnded += OnMediaEnded;
			videoBackground.MediaFailed += OnMediaFailed;
			videoBackground.IsVisibleChanged += OnVideoBackgroundIsVisibleChanged;
			SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
		}  

		private void OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			Log.Warn(e.ErrorException);
		}

		private void OnVideoBackgroundIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if ((bool)e.NewValue)
				{
					Restart();
				}
				else
				{
					videoBackground.Stop();
				}
			}
			catch (Exception ex)
			{
				Log.Warn(ex);
			}
		}

		private void OnMediaOpened(object sender, RoutedEventArgs e)
		{
			Restart();
		}

		private void OnMediaEnded(object sender, RoutedEventArgs e)
		{
			Restart();
		}

		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			// After waking from sleep the video restarts only if the login view is visible.
			if (e.Mode == PowerModes.Resume && IsVisible)
			{
				Restart();
			}
		}

		private void Restart()
		{
			try
			{
				// Rewinding to zero before Play is what makes MediaEnded loop the video from the
				// start.
				videoBackground.Position = TimeSpan.Zero;
				videoBackground.Play();
			}
			catch (Exception ex)
			{
				Log.Warn(ex);
			}
		}

		private void numCard_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Gives the card field focus whenever it is shown.
			if (numCard.IsVisible)
			{
				numCard.Focus();
			}
		}
	}
}
