using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий накладную от поставщика
  /// </summary>
  [DataClass( "IncomingInvoiceProcessor" )]
  public class IncomingInvoiceProcessor : AbstractDocumentProcessor
  {
      /// <summary>
      /// Supplier, StoreTo and UseSalePrice carry no not-null marking, so an invoice processor can
      /// exist with no partner or target store.
      /// </summary>
      private User supplier;
      private Store storeTo;
      private bool useSalePrice;

      // Для внутреннего использования
      protected IncomingInvoiceProcessor() {}

      public IncomingInvoiceProcessor (bool useSalePrice)
      {
          // The constructor fixes only the price flag; supplier and store are assigned later
          // through the properties.
          this.useSalePrice = useSalePrice;
      }
      /// <summary>
      /// Деловой партнер
      /// </summary>
      public User Supplier
      {
          get
          {
              return this.supplier;
          }
          set
          {
              this.supplier = value;
          }
      }

      /// <summary>
      /// Склад, куда происходит оприходование продуктов
      /// </summary>
      public Store StoreTo
      {
          get
          {
              return this.storeTo;
          }
          set
          {
              this.storeTo = value;
          }
      }

      /// <summary>
      /// Флаг, определяющий, будут ли или нет учитываться розничные цены в документах приема
      /// </summary>
      public bool UseSalePrice
      {
          get
          {
              return this.useSalePrice;
          }
          set
          {
              this.useSalePrice = value;
          }
      }
  }




}
