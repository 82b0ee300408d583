namespace IxteMex.Api.Delivery.Validation
{
    /// <summary>
    /// Checks one object of a delivery order; returns the error text, or null when it is valid.
    /// </summary>
    internal interface IValidator<in TContext>
    {
        string Validate(TContext validationContext, object objectToValidate);
    }
}
