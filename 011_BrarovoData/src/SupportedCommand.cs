/*
 * A data class that pairs a code string with a display name. Both values can be set through the
 * constructor or through the properties.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;

using Brarovo.Framework.Persistence;
using Brarovo.Framework.Build;

namespace Brarovo.Data {
  [DataClass("SupportedCommand")]
  public class SupportedCommand {
    private string code;
    private string displayName;

    /// <summary>
    /// Leaves both strings null until the properties fill them in.
    /// </summary>
    public SupportedCommand() {
    }

    public SupportedCommand(string code, string displayName) {
      this.code = code;
      this.displayName = displayName;
    }

    public string Code {
      get { return code; }
      set { code = value; }
    }

    public string DisplayName {
      get { return displayName; }
      set { displayName = value; }
    }
  }
}
