/*
 * Shows a live camera preview in CameraImage while the view is visible and hands each captured
 * frame to the model's Photo. Capture starts on Loaded or when the view becomes visible, and stops
 * when the view is hidden. The TakePhoto event toggles capture: stopping keeps the last frame as
 * the photo, and restarting clears Photo. The grabber field is the only capture state, where null
 * means stopped, and capture can start only once the view is hosted in a window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Brarovo.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Localization.Resources;

namespace IxteMex.Views.BraratroCard51
{
  /// <summary>
  /// Логика взаимодействия для BraratroCard51AuthByPhotoView.xaml
  /// </summary>
  public sealed partial class BraratroCard51AuthByPhotoView
  {
    /// <summary>
    /// Non-null only between StartCapture and StopCapture; both methods check it, so a repeated
    /// start or stop call does nothing.
    /// </summary>
    private ImageGrabber grabber;

    /// <summary>
    /// Инициализирует экемпляр представления <see cref="BraratroCard51AuthByPhotoView.BraratroCard51AuthByPhotoView"/>
    /// </summary>
    public BraratroCard51AuthByPhotoView()
    {
      InitializeComponent();
      Events.BraratroCard51AuthByPhotoTakePhoto += Events_BraratroCard51AuthByPhotoTakePhoto;
      IsVisibleChanged += BraratroCard51AuthByPhotoView_IsVisibleChanged;
      Loaded += BraratroCard51AuthByPhotoView_Loaded;
    }

    private void BraratroCard51AuthByPhotoView_Loaded(object sender, RoutedEventArgs e)
    {
      StartCapture();
    }

    private void BraratroCard51AuthByPhotoView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsVisible)
      {
        StartCapture();
      }
      else
      {
        // Clearing the source first leaves the image blank while hidden instead of still showing
        // the last frame.
        CameraImage.Source = null;
        StopCapture();
      }
    }

    private void Events_BraratroCard51AuthByPhotoTakePhoto(object sender, RoutedEventArgs e)
    {
      if (grabber == null)
      {
        // Photo is cleared so the model holds no photo until the next frame arrives.
        StartCapture();
        ((IBraratroCard51AuthByPhotoModel)DataContext).Photo = null;
      }
      else
      {
        StopCapture();
      }
    }

    private void StartCapture()
    {
      if (grabber != null)
      {
        return;
      }

      // Before the view is attached to a window this yields no HwndSource and nothing starts; the
      // window handle becomes the parent of the capture window.
      if (PresentationSource.FromVisual(CameraImage) is HwndSource source)
      {
        try
        {
          grabber = new ImageGrabber(source.Handle.ToInt32());
          grabber.ImageCaptured += grabber_ImageCaptured;
          grabber.ImageCaptureFailed += grabber_ImageCaptureFailed;
          grabber.Start();
        }
        catch (Exception)
        {
          grabber_ImageCaptureFailed();
        }
      }
    }

    private void StopCapture()
    {
      if (grabber != null)
      {
        grabber.ImageCaptured -= grabber_ImageCaptured;
        grabber.ImageCaptureFailed -= grabber_ImageCaptureFailed;
        grabber.Stop();
        grabber = null;
      }
    }

    private void grabber_ImageCaptured(object source, ImageGrabberEventArgs e)
    {
      CameraImage.Source = e.DeviceImage.ToBitmapSource();
      ((IBraratroCard51AuthByPhotoModel)DataContext).Photo = e.DeviceImage.ToBitmapImage();
    }

    private void grabber_ImageCaptureFailed()
    {
      ViewManager.MessageBox.ShowError(BrdLocalResources.PhotoCaptureFailed, null);
    }

    protected override void DisposeCore()
    {
      base.DisposeCore();
      IsVisibleChanged -= BraratroCard51AuthByPhotoView_IsVisibleChanged;
      Loaded -= BraratroCard51AuthByPhotoView_Loaded;
    }
  }
}
