/*
 * A response that carries only a success flag, which the parameterless constructor leaves false.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("ServerResponse")]
  public class ServerResponse {
    private bool success;

    public ServerResponse() {
    }

    public ServerResponse(bool success) {
      this.success = success;
    }

    public bool Success {
      get { return success; }
      set { success = value; }
    }
  }
}
