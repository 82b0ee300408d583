/*
 * Generic existence check: reads a key from the DTO, resolves it to an entity through a supplied
 * lookup, and builds the error with a supplied message function when the lookup returns null. The
 * validation context is not used.
 */
using System;
using Brarovo.Common.Extensions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class EntityExistsValidatorGeneric<TDto, TEntity> : ValidatorGeneric<TDto> where TDto: class where TEntity: class
    {
        private readonly Func<TDto, Guid> getKey;
        private readonly Func<Guid, TEntity> getEntity;
        private readonly Func<TDto, string> getFriendlyErrorString;

        /// <summary>
        /// All three delegates are required; a null one throws at construction, so Validate never
        /// checks them.
        /// </summary>
        public EntityExistsValidatorGeneric(Func<TDto, Guid> getKey, Func<Guid, TEntity> getEntity, Func<TDto, string> getFriendlyErrorString)
        {
            if (getKey == null) throw new ArgumentNullException(nameof(getKey));
            if (getEntity == null) throw new ArgumentNullException(nameof(getEntity));
            if (getFriendlyErrorString == null) throw new ArgumentNullException(nameof(getFriendlyErrorString));
            
            this.getKey = getKey;
            this.getEntity = getEntity;
            this.getFriendlyErrorString = getFriendlyErrorString;
        }

        public override string Validate(DeliveryOrderDtoValidationContext validationContext, TDto objectToValidate)
        {
            // Returns null when the entity exists.
            return getEntity(getKey(objectToValidate)) == null ? getFriendlyErrorString(objectToValidate) : null;
        }
    }
}
