// Namespaces of IxteMex.Common.Ui that first-commit files import (using directives) but take no
// type from. They are declared here so those directives resolve.

namespace IxteMex.Common.Ui.AuthenticationScreen
{
}

namespace IxteMex.Common.Ui.Core.CommandManagement
{
}

namespace IxteMex.Common.Ui.Infrastructure
{
}

namespace IxteMex.Common.Ui.MenuScreen
{
}

namespace IxteMex.Common.Ui.MvcFramework.Commands
{
}

namespace IxteMex.Common.Ui.MvcFramework.Controllers
{
}

namespace IxteMex.Common.Ui.MvcFramework.DialogResults
{
}

namespace IxteMex.Common.Ui.MvcFramework.Interactions
{
}

namespace IxteMex.Common.Ui.MvcFramework.Interface
{
}

namespace IxteMex.Common.Ui.MvcFramework.Messages
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Chaeues
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Controls
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DataEditors
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Dialogs
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Entities
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.KitchenOrderControlSorting
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Locks
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Loyalty
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MobileWaiter
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Sberbank
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Printing
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tasks
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserControls
{
}

namespace IxteMex.Common.Ui.MvcFramework.Models
{
}

namespace IxteMex.Common.Ui.MvcFramework.Screens
{
}

namespace IxteMex.Common.Ui.MvcFramework.ValueRangeConstraints
{
}

namespace IxteMex.Common.Ui.MvcFramework.Views
{
}

namespace IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation
{
}

namespace IxteMex.Common.Ui.Navigation
{
}

namespace IxteMex.Common.Ui.Notification
{
}

namespace IxteMex.Common.Ui.Operations
{
}

namespace IxteMex.Common.Ui.ORIOrder
{
}

namespace IxteMex.Common.Ui.ReturnProduct
{
}

namespace IxteMex.Common.Ui.SearchScreen
{
}

namespace IxteMex.Common.Ui.StandartComponents.Interfaces.MTree
{
}

namespace IxteMex.Common.Ui.UiTuning
{
}

namespace IxteMex.Common.Ui.UserControls.Constants
{
}

namespace IxteMex.Common.Ui.Utils
{
}

// Namespaces that out files of other parts (001, 005, 007, 009, 015) import by using directives and
// no file declares; declared so those directives resolve. A type such a file takes from one of them
// shows as a missing name of its own. Names that would hide a type or namespace from code inside
// the parent namespace (Events, Services, Keyboard, Common, Order, ...) are not among them.
namespace IxteMex.Common.Ui.Backdoor { }
namespace IxteMex.Common.Ui.Backdoor.CashServices { }
namespace IxteMex.Common.Ui.Backdoor.CashServices.AdaptedData { }
namespace IxteMex.Common.Ui.BackgroundNotificationService { }
namespace IxteMex.Common.Ui.CashierAccountManager { }
namespace IxteMex.Common.Ui.Core.UiInput { }
namespace IxteMex.Common.Ui.CustomControls.MvcExtensions { }
namespace IxteMex.Common.Ui.Dialogs { }
namespace IxteMex.Common.Ui.Enums { }
namespace IxteMex.Common.Ui.EventArguments { }
namespace IxteMex.Common.Ui.Hall { }
namespace IxteMex.Common.Ui.Interfaces { }
namespace IxteMex.Common.Ui.Interfaces.MvcFramework { }
namespace IxteMex.Common.Ui.Interfaces.MvcFramework.Models { }
namespace IxteMex.Common.Ui.Interfaces.MvcFramework.ViewInterfaces { }
namespace IxteMex.Common.Ui.Interfaces.MvcFramework.ViewInterfaces.Deliveries { }
namespace IxteMex.Common.Ui.MocksFramework { }
namespace IxteMex.Common.Ui.MvcFramework.Adapters { }
namespace IxteMex.Common.Ui.MvcFramework.Adapters.PresentationHelpers { }
namespace IxteMex.Common.Ui.MvcFramework.Adapters.PresentationHelpers.Custom { }
namespace IxteMex.Common.Ui.MvcFramework.Arguments { }
namespace IxteMex.Common.Ui.MvcFramework.Contexts { }
namespace IxteMex.Common.Ui.MvcFramework.ControlModels { }
namespace IxteMex.Common.Ui.MvcFramework.Definitions { }
namespace IxteMex.Common.Ui.MvcFramework.Definitions.Deliveries { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.BaseOrder { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Cheques { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Common { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Deliveries { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Main { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Messages { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.OrderItems { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Orders { }
namespace IxteMex.Common.Ui.MvcFramework.Dialogs.Payments { }
namespace IxteMex.Common.Ui.MvcFramework.Enums { }
namespace IxteMex.Common.Ui.MvcFramework.Extensions { }
namespace IxteMex.Common.Ui.MvcFramework.Extensions.Controllers { }
namespace IxteMex.Common.Ui.MvcFramework.Helpers { }
namespace IxteMex.Common.Ui.MvcFramework.InputGestures { }
namespace IxteMex.Common.Ui.MvcFramework.Interfaces { }
namespace IxteMex.Common.Ui.MvcFramework.Interfaces.Application { }
namespace IxteMex.Common.Ui.MvcFramework.Interfaces.Application.Context { }
namespace IxteMex.Common.Ui.MvcFramework.Interfaces.Presentation { }
namespace IxteMex.Common.Ui.MvcFramework.Internal { }
namespace IxteMex.Common.Ui.MvcFramework.Internal.Templates { }
namespace IxteMex.Common.Ui.MvcFramework.Layouts { }
namespace IxteMex.Common.Ui.MvcFramework.Layouts.MobileClient { }
namespace IxteMex.Common.Ui.MvcFramework.ModelBases { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.AdditionalCommandsOperationsMenu { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Assemblies { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BaseModels { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BindingListBase { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Cashless { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ChangeCourse { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff.ProductRecalls { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CheckWriteOff.SaleCheques { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ConsistencyCheck { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Controls.Popups { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Coupons { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Credentials { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CustomControls { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Customers { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.Search { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DeliveryOperations { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DeliveryRestrictions { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DepartmentTransferOfFunds { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DiscountCard { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions.Products { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FastInputButtons { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Fiscalization { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.GraphView { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.Search { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LegacyMultiProps { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoginAndPinByBarcode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ManagerCorrectionCauses { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Marketing { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MenuCategories { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.BanquetMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.DeliveryMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.DishesListMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.ProductOptionsMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.PurchaseMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.ReceiptMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Modes.SearchMode { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.NullObjects { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderCollections { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItems { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItemsList { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderItemsList.OrderItem { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrderManagement { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.ClosedOrders { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.Delivery { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.PastOrders { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.Promotions { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrdersHistory { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.BirthdayDiscount { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderItems { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Popups { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Reasons { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PaymentResults { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PaymentSystems { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PrepayOrder { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCertificates { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.DynamicData { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.DynamicData.ModifierTreeItems { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.DynamicItemTree { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Extensions { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.LtoModifiers { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.LtoModifiers.Extensions { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu.Items { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menu.Items.Extensions { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductCollections { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems.Attributes { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems.Menu { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems.Menu.Items { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Stoplists { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Refreshing { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Restaurant { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Restaurant.RestaurantSchema { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ReturnProducts { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Scales { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.ExternalCompany { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Stops { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TakeAways { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Templates { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimePayServices { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tips { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tips.Popup { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserControls.Egais { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserInputSteps { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserInputSteps.Data { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserInputSteps.Data.Lists { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VatInvoice { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VisualStates { }
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.WaitersDebts { }
namespace IxteMex.Common.Ui.MvcFramework.Models.Hardware { }
namespace IxteMex.Common.Ui.MvcFramework.Notifications { }
namespace IxteMex.Common.Ui.MvcFramework.Popups { }
namespace IxteMex.Common.Ui.MvcFramework.Popups.Hall { }
namespace IxteMex.Common.Ui.MvcFramework.Presentation { }
namespace IxteMex.Common.Ui.MvcFramework.SearchStringAdapters { }
namespace IxteMex.Common.Ui.MvcFramework.Templates { }
namespace IxteMex.Common.Ui.MvcFramework.ValueAssigners { }
namespace IxteMex.Common.Ui.MvcFramework.ViewInterfaces.Sanitise { }
namespace IxteMex.Common.Ui.MvcFramework.ViewInterfaces.Touch { }
namespace IxteMex.Common.Ui.MvcFramework.ViewNames { }
namespace IxteMex.Common.Ui.MvcFramework.Views.Hardware { }
namespace IxteMex.Common.Ui.NotificationCenter { }
namespace IxteMex.Common.Ui.Presenter { }
namespace IxteMex.Common.Ui.Presenter.VirtualKeyboard { }
namespace IxteMex.Common.Ui.ProcessInterface { }
namespace IxteMex.Common.Ui.ProcessingEvents { }
namespace IxteMex.Common.Ui.QRReader { }
namespace IxteMex.Common.Ui.QRReader.Extensions { }
namespace IxteMex.Common.Ui.Rest { }
namespace IxteMex.Common.Ui.Scripting { }
namespace IxteMex.Common.Ui.SlaveInfrastructure { }
namespace IxteMex.Common.Ui.Templates { }
namespace IxteMex.Common.Ui.Templates.ModelInterfaces { }
namespace IxteMex.Common.Ui.Templates.ModelItemsAndTypes { }
namespace IxteMex.Common.Ui.Templates.ModelItemsAndTypes.ServicePartsSearch { }
namespace IxteMex.Common.Ui.UiFramework { }
namespace IxteMex.Common.Ui.ViewModelInterfaces { }
namespace IxteMex.Common.Ui.Views { }
namespace IxteMex.Common.Ui.Views.MenuFactory { }
namespace IxteMex.Common.Ui.WpfControls { }
namespace IxteMex.Common.Ui.WpfControls.DataTemplateMapper { }
namespace IxteMex.Common.Ui.WpfControls.EditForms { }
namespace IxteMex.Common.Ui.WpfControls.MessageBoxes { }
namespace IxteMex.Common.Ui.WpfControls.MessageBoxes.CounteragentSelection { }
namespace IxteMex.Common.Ui.WpfControls.OrderSourceControl { }
