/*
 * Checks that the entity a DTO refers to still exists and is not deleted: getKey pulls the id from
 * the DTO, getNotDeletedEntity looks it up, and a null lookup result turns into the message from
 * getFriendlyErrorString, while a found entity yields null, meaning valid.
 */
using System;
using Brarovo.Data;
using JetBrains.Annotations;

namespace IxteMex.Api.Delivery.Validation.Validators {
  internal class EntityExistsAndNotDeletedValidatorGeneric<TDto, TEntity> : ValidatorGeneric<TDto>
    where TDto : class
    where TEntity : class {
    private readonly Func<TDto, Guid> getKey;
    private readonly Func<Guid, TEntity> getNotDeletedEntity;
    private readonly Func<TDto, string> getFriendlyErrorString;

    public EntityExistsAndNotDeletedValidatorGeneric(Func<TDto, Guid> getKey, [NotNull] Func<Guid, TEntity> getNotDeletedEntity, Func<TDto, string> getFriendlyErrorString) {
      // Only the lookup delegate is checked here; the other two are first called in Validate.
      if (getNotDeletedEntity == null) {
        throw new ArgumentNullException("getNotDeletedEntity");
      }
      this.getKey = getKey;
      this.getNotDeletedEntity = getNotDeletedEntity;
      this.getFriendlyErrorString = getFriendlyErrorString;
    }

    public override string Validate(DeliveryOrderDtoValidationContext validationContext, TDto objectToValidate) {
      return getNotDeletedEntity(getKey(objectToValidate)) != null ? null : getFriendlyErrorString(objectToValidate);
    }
  }
}
