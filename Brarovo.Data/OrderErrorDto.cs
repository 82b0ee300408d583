/*
 * Reports an error for one order: its id, a message string and an error type. Error defaults to
 * empty and its setter rejects null. The two-argument constructor leaves the error type at its
 * default.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderErrorDto")]
public class OrderErrorDto
{
    private Guid orderId;
    private OrderErrorType errorType;
    [NotNullField]
    [HasDefaultValue]
    private string error = "";

    protected OrderErrorDto()
    {
    }

    /// <summary>
    /// The error string is stored as given. The null check is only in the Error setter.
    /// </summary>
    public OrderErrorDto(Guid orderId, string error, OrderErrorType errorType)
    {
      this.orderId = orderId;
      this.error = error;
      this.errorType = errorType;
    }

    public OrderErrorDto(Guid orderId, string error)
    {
      this.orderId = orderId;
      this.error = error;
    }

    public Guid OrderId
    {
      get => this.orderId;
      set => this.orderId = value;
    }

    public string Error
    {
      get => this.error;
      set
      {
        string str = value;
        if (!(str == null))
        {
          this.error = str;
        }
        else
        {
          ArgumentNullException e = new ArgumentNullException(nameof (value), "Unable to assign null to property marked as NotNull");
          throw e;
        }
      }
    }

    public OrderErrorType ErrorType
    {
      get => this.errorType;
      set => this.errorType = value;
    }
}
