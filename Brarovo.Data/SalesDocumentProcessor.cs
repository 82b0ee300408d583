using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий отпуск товаров и блюд с указанных
  /// в процессоре складов в заданный счет
  /// </summary>
  [DataClass( "SalesDocumentProcessor" )]
  public class SalesDocumentProcessor : AbstractSalesDocumentProcessor
  {
  }
}
