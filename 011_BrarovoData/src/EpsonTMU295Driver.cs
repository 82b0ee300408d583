/*
 * Declares the EpsonTMU295Driver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EpsonTMU295Driver")]
  public class EpsonTMU295Driver : PortWriterDriver
  {
  }
}
