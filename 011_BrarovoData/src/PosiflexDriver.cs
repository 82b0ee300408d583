/*
 * Declares the PosiflexDriver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PosiflexDriver")]
  public class PosiflexDriver : PortWriterDriver
  {
  }
}
