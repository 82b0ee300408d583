/*
 * Declares the BP21PrinterDriver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("BP21PrinterDriver")]
  public class BP21PrinterDriver : PortWriterDriver
  {
  }
}
