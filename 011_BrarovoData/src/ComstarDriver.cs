/*
 * Declares the ComstarDriver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ComstarDriver")]
  public class ComstarDriver : PortWriterDriver
  {
  }
}
