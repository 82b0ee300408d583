using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItem : IOrderCookingItem, IOrderCompoundItemStub
    {
        decimal Amount { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; }
        IOrderCookingItemComment Comment { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? CookingStartTime { get; }
        TimeSpan? CookingTime { get; }
        OrderItemCourse Course { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IOrderGuestItem Guest { get; }
        IRestaurantSection Kitchen { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        DateTime? PrintTime { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
        OrderItemStatus Status { get; }
        ICompoundItemTemplate Template { get; }
        IUser Waiter { get; }
    }
}
