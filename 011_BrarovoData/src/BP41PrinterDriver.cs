/*
 * Declares the BP41PrinterDriver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("BP41PrinterDriver")]
  public class BP41PrinterDriver : PortWriterDriver
  {
  }
}
