using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Document item
    ///</summary>
    public interface IDocumentItem: IEntity
    {
        ///<summary>
        ///Dish product
        ///</summary>
        IProduct Dish { get;  }

        ///<summary>
        ///Dish amount
        ///</summary>
        decimal Amount { get; }

        ///<summary>
        ///Product size for order item
        ///</summary>
        IProductSize ProductSize { get; }

        ///<summary>
        ///SourceStore
        ///</summary>
        IStore SourceStore { get; }

        ///<summary>
        ///DestinationStore
        ///</summary>
        IStore DestinationStore { get; }

        ///<summary>
        ///FixedMeasuringUnit
        ///</summary>
        IMeasuringUnit FixedMeasuringUnit { get; }

        ///<summary>
        ///Containers
        ///</summary>
        IReadOnlyList<IDocumentItemContainer> Containers { get; }

        ///<summary>
        ///CookingPlace
        ///</summary>
        IRestaurantSection CookingPlace { get; }
    }
}
