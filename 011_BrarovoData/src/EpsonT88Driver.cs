/*
 * Declares the EpsonT88Driver data class, a member-less port writer driver other drivers extend.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EpsonT88Driver")]
  public class EpsonT88Driver : PortWriterDriver
  {
  }
}
