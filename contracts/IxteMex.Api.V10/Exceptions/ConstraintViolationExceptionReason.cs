namespace IxteMex.Api.Exceptions
{
    public enum ConstraintViolationExceptionReason
    {
        CommodityMarkRestriction,
        CookingPlaceInvalid,
        DELIVERY_SERVICE_PRODUCT_WITHOUT_COOKING_PLACE_TYPE,
        EntityInvalid,
        FixedModifierNotFound,
        InvalidData,
        MustBeSpecified,
        NotAllowedForCurrentDepartment,
        NotAvailableAtSection,
        ORDER_CREATION_ERROR,
        OtherError,
        ProductGroupIsNotValidForCurrentDepartment,
        ProductHasNoCookingPlaceType,
        ProductIsNotDish,
        ProductNoCookingPlace,
        Settings,
        TooManyItems,
        Validation,
        HasValue,
    }
}
