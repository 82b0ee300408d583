/*
 * Runs delegates on the main form's UI thread and reports display scaling. InvokeLater reads the
 * shared MainFormInstance.MainForm. Without a usable form, it runs the delegate at once on the
 * calling thread. Otherwise a thread-pool worker blocks on Form.Invoke, so the caller returns
 * immediately. GetScreenScale measures DPI through a temporary control.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Brarovo.Framework.Common;

namespace Brarovo.Framework {
  public class GuiHelper {
    private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(GuiHelper));

    public delegate void Runnable();

    public static void InvokeLater(Runnable runnable) {
      var mainForm = MainFormInstance.MainForm;
      if (mainForm == null || mainForm.Disposing) {
        runnable();
        return;
      }

      System.Threading.ThreadPool.QueueUserWorkItem(
        _ => {
          // The UI-thread lambda captures these locals and fills them in before rethrowing, so the
          // outer handler can log when the failure happened and its own stack trace alongside the
          // exception Invoke reports.
          DateTime? originalDateTime = null;
          Exception originalException = null;
          string originalStackTrace = null;
          try {
            originalDateTime = null;
            mainForm.Invoke((MethodInvoker)(() => {
              try {
                runnable();
              } catch (Exception e) {
                originalDateTime = DateTime.Now;
                originalException = e;
                originalStackTrace = e.StackTrace;
                throw;
              }
            }));
          } catch (Exception e) {
            LogWrapper.Log.Error(string.Format("GuiUtil.ExecLater failed for {0}:{1}", runnable.Target, runnable.Method), e);
            if (originalException != null && originalDateTime != null) {
              LogWrapper.Log.Error(string.Format(
                "The exception that originally has been caught on {0} in the UI thread was{1}{2}: {3}{4}",
                originalDateTime.Value.ToString("dd.MM.yyyy HH:mm:ss,fff"),
                Environment.NewLine,
                originalException.GetType(),
                originalException.Message,
                string.IsNullOrEmpty(originalStackTrace) ? string.Empty : Environment.NewLine + originalStackTrace));
            }
          }
        });
    }

    public static int GetScreenScale()
    {
      using (var control = new Button())
      {
        var dpiX = 0;

        using(var graphics = control.CreateGraphics()) {
          dpiX = (int)graphics.DpiX;
        }

        // 96 DPI counts as 100 percent; for example 144 DPI gives 14400 / 96 = 150.
        return (int)Math.Round((decimal)(dpiX * 100) / 96);
      }
    }
  }
}
