/*
 * Declares a controller contract whose single call, CollectDeletionInfo, turns a collection of
 * IOrderItemModel items into one IDeletionInfo result.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    public interface IOrderDeletionController
    {
        IDeletionInfo CollectDeletionInfo(ICollection<IOrderItemModel> orderItems);
    }
}
