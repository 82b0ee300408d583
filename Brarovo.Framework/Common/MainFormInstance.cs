/*
 * Global mutable holders for the application's main form and a closing flag.
 */
using System.Windows.Forms;

namespace Brarovo.Framework.Common {
  public class MainFormInstance {
    public static Form MainForm;
    public static bool IsClosing;
  }
}
