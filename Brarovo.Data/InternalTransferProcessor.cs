using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий внутреннее перемещение
  /// </summary>
  [DataClass( "InternalTransferProcessor" )]
    public class InternalTransferProcessor : AbstractStorePairDocumentProcessor
  {
  }
}
