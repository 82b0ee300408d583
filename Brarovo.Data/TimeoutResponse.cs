/*
 * A ServerResponse subtype that adds no fields. Its constructor just forwards the success flag.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("TimeoutResponse")]
  public class TimeoutResponse : ServerResponse {
    protected TimeoutResponse() { }

    public TimeoutResponse(bool success) : base(success) { }
  }
}
