/*
 * Contract that returns an incremented counter value for a given cooking place.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Helpers
{
    public interface IPrinterCounter
    {
        int IncrementFor(IRestaurantSection cookingPlace);
    }
}
