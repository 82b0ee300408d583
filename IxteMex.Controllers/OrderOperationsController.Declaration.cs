#nullable enable

using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Applications;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.MarketingCampaign;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Requests;
using Brarovo.CashServer.Services.EntityBuilders.Applications;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Requests;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Seriailizable;
using Brarovo.Common;
using Brarovo.Common.Ui;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BindingListBase;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.BanquetMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.DeliveryMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.DishesListMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.ProductOptionsMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.PurchaseMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.ReceiptMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.SearchMode;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItemsList;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItemsList.OrderItem;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.Delivery;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PaymentResults;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Templates;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер для операций с заказами.
	/// </summary>
	internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
	{}
}
