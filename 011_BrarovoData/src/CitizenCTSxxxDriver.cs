/*
 * Declares the CitizenCTSxxxDriver data class, an EpsonT88Driver subtype adding no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("CitizenCTSxxxDriver")]
  public class CitizenCTSxxxDriver : EpsonT88Driver
  {
  }
}
