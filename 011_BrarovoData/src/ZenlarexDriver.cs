/*
 * Declares the ZenlarexDriver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("ZenlarexDriver")]
  public class ZenlarexDriver : PortWriterDriver
  {
  }
}
