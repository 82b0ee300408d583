namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of a cooking place type (ICookingPlaceType) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class CookingPlaceTypeResolver
    {
    }
}
