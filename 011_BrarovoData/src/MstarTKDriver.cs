/*
 * Declares the MstarTKDriver data class, a MercuryDriver subtype adding no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("MstarTKDriver")]
  public class MstarTKDriver : MercuryDriver
  {
  }
}
