/*
 * Polls a camera through the avicap32 capture window API and raises an event for each frame read.
 * Start creates a 320x240 capture window under the given parent handle, sends it setup messages
 * and starts a Windows Forms timer. Each tick sends further messages, reads a bitmap from the
 * clipboard, scales it and raises ImageCaptured. The bStopped flag decides whether a tick rearms
 * the timer, and a missing bitmap stops capture and raises ImageCaptureFailed.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IxteMex.Views.BraratroCard51
{
  public class ImageGrabberEventArgs : EventArgs
  {
    public Image DeviceImage { get; set; }
  }

  public class ImageGrabber
  {
    public delegate void ImageHandler(object source, ImageGrabberEventArgs e);

    private readonly int hwndParent;
    private int mCapHwnd;
    /// <summary>
    /// One args object is reused for every frame, so DeviceImage is overwritten on each tick.
    /// </summary>
    readonly ImageGrabberEventArgs args = new ImageGrabberEventArgs();
    private bool bStopped = true;
    private readonly Timer tmrRefresh;

    Image tempImg;
    IDataObject tempObj;

    public ImageGrabber(int hwndParent)
    {
      this.hwndParent = hwndParent;
      tmrRefresh = new Timer { Interval = 100 };
      tmrRefresh.Tick += tmrRefresh_Tick;
      // This 50 ms value replaces the 100 ms interval once Start runs; a change made after Start
      // applies only on the next Start.
      Milliseconds = 50;
    }

    [DllImport("user32", EntryPoint = "SendMessage")]
    public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);

    [DllImport("avicap32.dll", EntryPoint = "capCreateCaptureWindowA")]
    public static extern int capCreateCaptureWindowA(
        string lpszWindowName,
        int dwStyle,
        int X, int Y,
        int nWidth, int nHeight,
        int hwndParent,
        int nID);

    [DllImport("user32", EntryPoint = "OpenClipboard")]
    public static extern int OpenClipboard(int hWnd);

    [DllImport("user32", EntryPoint = "EmptyClipboard")]
    public static extern int EmptyClipboard();

    [DllImport("user32", EntryPoint = "CloseClipboard")]
    public static extern int CloseClipboard();

    public event ImageHandler ImageCaptured;
    public event Action ImageCaptureFailed;

    ~ImageGrabber()
    {
      Stop();
    }

    public int Milliseconds { get; set; }

    public void Start()
    {
      try
      {
        Stop();
        mCapHwnd = capCreateCaptureWindowA("WebCap", 0, 0, 0, 320, 240, hwndParent, 0);
        Application.DoEvents();
        SendMessage(mCapHwnd, 0x40a, 0, 0);
        SendMessage(mCapHwnd, 0x432, 0, 0);
        tmrRefresh.Interval = Milliseconds;
        bStopped = false;
        tmrRefresh.Start();
      }
      catch (Exception)
      {
        Stop();
        throw new InvalidOperationException();
      }
    }

    public void Stop()
    {
      try
      {
        // The flag is set before the timer stops so a tick already running does not rearm it; all
        // exceptions are swallowed, so the finalizer and catch blocks can call Stop.
        bStopped = true;
        tmrRefresh.Stop();
        Application.DoEvents();
        SendMessage(mCapHwnd, 0x40b, 0, 0);
      }
      catch (Exception)
      {
      }
    }

    private void tmrRefresh_Tick(object sender, EventArgs e)
    {
      try
      {
        // The timer stays off during the tick so ticks cannot overlap while messages are pumped;
        // it restarts at the end only if Stop was not called.
        tmrRefresh.Stop();

        SendMessage(mCapHwnd, 0x43c, 0, 0);
        SendMessage(mCapHwnd, 1054, 0, 0);

        // With no ImageCaptured subscriber the clipboard is not read and no failure is raised.
        if (ImageCaptured != null)
        {
          tempObj = Clipboard.GetDataObject();
          if (tempObj != null)
          {
            tempImg = (Bitmap)(tempObj.GetData(DataFormats.Bitmap));
          }
          GC.Collect();

          if (tempImg == null)
          {
            Stop();
            if (ImageCaptureFailed != null)
            {
              ImageCaptureFailed();
              return;
            }
            else
            {
              throw new InvalidOperationException();
            }
          }

          args.DeviceImage = tempImg.GetThumbnailImage(320, 240, null, IntPtr.Zero);
          ImageCaptured(this, args);
        }

        Application.DoEvents();

        if (bStopped == false)
          tmrRefresh.Start();
      }
      catch (Exception)
      {
        Stop();
        throw;
      }
    }
  }
}
