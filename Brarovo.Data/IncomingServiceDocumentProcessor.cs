using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий на стороне подразделения выполнение услуг с использованием 
  /// собственного(для потребления) товара поставщика.
  /// </summary>
  [DataClass( "IncomingServiceDocumentProcessor" )]
  public class IncomingServiceDocumentProcessor : AbstractDocumentProcessor
  {
  }
}
