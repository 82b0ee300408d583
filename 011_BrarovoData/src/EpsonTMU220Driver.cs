/*
 * Declares the EpsonTMU220Driver data class, a port writer driver with no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EpsonTMU220Driver")]
  public class EpsonTMU220Driver : PortWriterDriver
  {
  }
}
