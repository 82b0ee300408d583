namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// An object on a restaurant section plan that the user may resize (an item, a mark).
    /// </summary>
    public interface IRestaurantSectionResizableObject : IRestaurantSectionObject
    {
    }
}
