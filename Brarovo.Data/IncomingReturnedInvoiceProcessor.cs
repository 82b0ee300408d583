using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий возврат блюд в подразделению и списания на него
  /// </summary>
  [DataClass( "IncomingReturnedInvoiceProcessor" )]
  public class IncomingReturnedInvoiceProcessor : AbstractDocumentProcessor
  {
      /// <summary>
      /// The three accounts are set only by the public constructor; the protected one leaves all of
      /// them null.
      /// </summary>
      private Account revenueAccount;
      private Account revenueDebitAccount;
      private Account accountTo;

      // Для внутреннего использования
      protected IncomingReturnedInvoiceProcessor() {}

      /// <summary>
      /// The argument order is increase account, decrease account, posting account; swapping the
      /// first two reverses the revenue lines without any error.
      /// </summary>
      public IncomingReturnedInvoiceProcessor (Account revenueAccount, Account revenueDebitAccount, Account accountTo)
      {
          this.revenueAccount = revenueAccount;
          this.revenueDebitAccount = revenueDebitAccount;
          this.accountTo = accountTo;
      }
      /// <summary>
      /// аналитический счет - корреспондент - для линий увеличения выручки подразделения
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
      /// аналитический счет - корреспондент - для линий уменьшения выручки подразделения
      /// </summary>
      public Account RevenueDebitAccount
      {
          get
          {
              return this.revenueDebitAccount;
          }
          set
          {
              this.revenueDebitAccount = value;
          }
      }

      /// <summary>
      /// счет оприходования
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
