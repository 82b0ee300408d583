/*
 * Configures a transformation document processor. It builds on the from and to store settings of
 * its store pair base, and adds the product being transformed and the ItemOperation, ADDITION or
 * SUBSTRACTION, applied to that product.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Обработчик, отображающий процесс трансформации товаров
  /// </summary>
  [ DataClass( "TransformationDocumentProcessor" ) ]
    public class TransformationDocumentProcessor : AbstractStorePairDocumentProcessor
  {
    [ NotNullField ]
    private Product product;
    [ NotNullField ]
    private ItemOperation operation;

    // Для внутреннего использования
    protected TransformationDocumentProcessor() {}

    public TransformationDocumentProcessor( Product product, ItemOperation operation )
    {
      // Both arguments are stored as passed.
      this.product = product;
      this.operation = operation;
    }

    /// <summary>
    /// Товар/блюдо
    /// </summary>
    public Product Product
    {
        get
        {
            return this.product;
        }
        set
        {
          // Throwing before the assignment keeps the NotNullField rule, and the previous product
          // stays in place.
          if( value == null )
            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
          this.product = value;
        }
    }

    /// <summary>
    /// Выполняемая операция
    /// </summary>
    public ItemOperation Operation
    {
        get
        {
            return this.operation;
        }
        set
        {
          // Same guard for operation: null throws ArgumentNullException and the previous operation
          // stays.
          if( value == null )
            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
          this.operation = value;
        }
    }
  }
}
