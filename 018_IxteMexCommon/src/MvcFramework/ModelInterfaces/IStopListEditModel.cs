/*
 * Stop-list screen: an observable, editable collection of stop-list rows plus a dynamic region.
 * Each row names a product with its amount, the user who changed it and the change time as text.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Logging;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IStopListItemModel
    {
        string Name { get; }

        string LocalizedName { get; }

        decimal Amount { get; }

        Brarovo.CashServer.Services.Data.IProduct Product { get; }

        string UserName { get; }

        string ChangeTime { get; }
    }
    public interface IStopListEditModel : IDisposable
    {
        ObservableCollectionEx<IStopListItemModel> StopListItems { get; }

        IDynamicRegionModel DynamicRegion { get; }
    }
}
