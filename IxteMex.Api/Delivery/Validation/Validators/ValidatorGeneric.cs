/*
 * Base for typed validators: the untyped entry point checks its arguments, then casts and calls
 * the typed Validate, where null means valid and a string is the error.
 */
using System;
using Brarovo.Data;

namespace IxteMex.Api.Delivery.Validation.Validators
{
	internal abstract class ValidatorGeneric<TDto> : IValidator<DeliveryOrderDtoValidationContext> where TDto : class
	{
		public string Validate(DeliveryOrderDtoValidationContext validationContext, Object objectToValidate)
		{
			if (validationContext == null)
			{
				throw new ArgumentNullException("validationContext");
			}
			if (objectToValidate == null)
			{
				return null;
			}
			// An object of the wrong type throws InvalidCastException here.
			return Validate(validationContext, (TDto)objectToValidate);
		}

		public abstract string Validate(DeliveryOrderDtoValidationContext validationContext, TDto objectToValidate);
	}
}
