using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий отпуск товаров и блюд с указанных
  /// в процессоре складов в заданный счет
  /// </summary>
  [DataClass("AbstractSalesProcessor")]
  public abstract class AbstractSalesProcessor: AbstractDocumentProcessor
  {
    /// <summary>
    /// Only a reference is held here; whether the display group's own revenue account wins over
    /// this one is decided by the posting code, not by this class.
    /// </summary>
    private Account revenueAccount;
    /// <summary>
    /// Null until assigned, because the class has no constructor that sets it.
    /// </summary>
    private Account accountTo;

    /// <summary>
    /// Аналитический счет, используемый при учете выручки.
    /// Если для продажи блюд с указанных в процессоре кухонных мест,
    /// используется отдельный аналитический счет(DocumentDisplayGroup-> RevenueAccount),
    /// то этот аналитический счет не используется
    /// </summary>
    public Account RevenueAccount
    {
        get
        {
            return this.revenueAccount;
        }
        set
        {
            this.revenueAccount = value;
        }
    }

    /// <summary>
    /// Счет оприходования
    /// </summary>
    public Account AccountTo
    {
        get
        {
            return this.accountTo;
        }
        set
        {
            this.accountTo = value;
        }
    }

  }
}
