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
using IxteMex.Api.Data.Orders;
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
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.UI;

namespace IxteMex.Api.RemotingHelpers
{
    public interface IRemotableCashRegisterFactory : IRemotableDeviceFactory
    {
    }
}
