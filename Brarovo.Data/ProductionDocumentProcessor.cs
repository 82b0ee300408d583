using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий выпуск полуфабриката
  /// </summary>
  [DataClass( "ProductionDocumentProcessor" )]
    public class ProductionDocumentProcessor : AbstractStorePairDocumentProcessor
  {
  }
}
