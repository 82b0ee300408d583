using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий инвентаризацию.
  /// </summary>
  [DataClass( "IncomingInventoryDocumentProcessor" )]
  public class IncomingInventoryDocumentProcessor : AbstractStoreDocumentProcessor
  {
  }
}
