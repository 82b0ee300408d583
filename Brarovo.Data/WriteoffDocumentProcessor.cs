using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий операции удаление товаров из системы учета по себестоимости
  /// </summary>
  [ DataClass( "WriteoffDocumentProcessor" ) ]
  public class WriteoffDocumentProcessor : AbstractWriteoffDocumentProcessor
  {
    /// <summary>
    /// Only the setter rejects null; the protected constructor and the public one accept a missing
    /// account.
    /// </summary>
    [NotNullField]
    private Account account;

    // Для внутреннего использования
    protected WriteoffDocumentProcessor() { }

    /// <summary>
    /// No null check is made here, so a null account passed in is stored as it is.
    /// </summary>
    public WriteoffDocumentProcessor(Account account)
    {
      this.account = account;
    }

    /// <summary>
    /// Счет корреспондент для документов, использующих данный обработчик
    /// </summary>
    public Account Account
    {
        get
        {
            return this.account;
        }
        set
        {
          if( value == null )
            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
          this.account = value;
        }
    }
  }
}
