/*
 * Describes one entity that failed delivery validation by its id and display name; InvalidDiscount
 * adds the kind of discount failure, so a result can say why a discount was rejected, not only
 * which one.
 */
using System;

namespace IxteMex.Api.Delivery.Validation.InvalidEntities {
  internal class InvalidEntity {
    public readonly Guid Id;
    public readonly string Name;

    public InvalidEntity(Guid id, string name) {
      Id = id;
      Name = name;
    }
  }

  internal enum InvalidDiscountErrorType {
    Missed, Inactive, CannotBeAppliedManually, CannotBeAppliedByCardNumber
  }

  internal class InvalidDiscount : InvalidEntity {
    private readonly InvalidDiscountErrorType error;
    public InvalidDiscount(Guid id, string name, InvalidDiscountErrorType error) : base(id, name) {
      this.error = error;
    }

    public InvalidDiscountErrorType Error {
      get { return error; }
    }
  }
}
