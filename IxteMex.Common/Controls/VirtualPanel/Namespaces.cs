// Namespaces of IxteMex.Common that first-commit files import (using directives) but take no type
// from. They are declared here so those directives resolve.

namespace IxteMex.Common.Controls.VirtualPanel
{
}

namespace IxteMex.Common.Diagnostics
{
}

namespace IxteMex.Common.Eco
{
}

namespace IxteMex.Common.Employees
{
}

namespace IxteMex.Common.Legacy
{
}

namespace IxteMex.Common.Logging
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Cells
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Charts
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.OrderDetails
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.POS
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Catalog
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.SaleLevels
{
}

namespace IxteMex.Common.MVCFramework.ViewInterfaces
{
}

namespace IxteMex.Common.Syntax
{
}

namespace IxteMex.Common.Utils.Extensions
{
}

// Namespaces that out files of other parts (001, 005, 007, 009, 015) import by using directives and
// no file declares; declared so those directives resolve. A type such a file takes from one of them
// shows as a missing name of its own. Names that would hide a type or namespace from code inside
// the parent namespace (Events, Services, Data, Common, Model, ...) are not among them.
namespace IxteMex.Common.Access { }
namespace IxteMex.Common.Api { }
namespace IxteMex.Common.Api.Hooks { }
namespace IxteMex.Common.Api.Hooks.OrderReceipt { }
namespace IxteMex.Common.Api.Hooks.PaymentMethodSelection { }
namespace IxteMex.Common.Api.V6 { }
namespace IxteMex.Common.Api.V6.Ui { }
namespace IxteMex.Common.Api.V6.Ui.ModelInterfaces { }
namespace IxteMex.Common.App.ModelFactory { }
namespace IxteMex.Common.AppServer { }
namespace IxteMex.Common.BusinessObjectsExport { }
namespace IxteMex.Common.CashServerExtensions { }
namespace IxteMex.Common.Categories { }
namespace IxteMex.Common.Categories.DataHelpers { }
namespace IxteMex.Common.Collections { }
namespace IxteMex.Common.Dao { }
namespace IxteMex.Common.Dao.Frontsql { }
namespace IxteMex.Common.Dao.Frontsql.Model { }
namespace IxteMex.Common.DataModel { }
namespace IxteMex.Common.DataObjects { }
namespace IxteMex.Common.DeliveryData { }
namespace IxteMex.Common.DeliveryRestrictions { }
namespace IxteMex.Common.DependencyInjection { }
namespace IxteMex.Common.Eco.DocumentsTools { }
namespace IxteMex.Common.EventArgsForRx { }
namespace IxteMex.Common.Exceptions { }
namespace IxteMex.Common.FiscalPrompt { }
namespace IxteMex.Common.FiscalPrompt.Commands { }
namespace IxteMex.Common.FormPrinters { }
namespace IxteMex.Common.IoC { }
namespace IxteMex.Common.Legacy.Mapping { }
namespace IxteMex.Common.LegacyDataAccess { }
namespace IxteMex.Common.LoyaltySystems { }
namespace IxteMex.Common.LoyaltySystems.Extensions { }
namespace IxteMex.Common.MVCFramework.ModelInterfaces.OrderDetails.Payments { }
namespace IxteMex.Common.Masters { }
namespace IxteMex.Common.Masters.PaymentCategories { }
namespace IxteMex.Common.Messaging { }
namespace IxteMex.Common.MvcFramework.Exceptions { }
namespace IxteMex.Common.MvcFramework.ModelFactories { }
namespace IxteMex.Common.PaymentProcessing { }
namespace IxteMex.Common.Persistence { }
namespace IxteMex.Common.Print { }
namespace IxteMex.Common.PrintTemplates { }
namespace IxteMex.Common.PrintTemplates.Models { }
namespace IxteMex.Common.Printing.Processing { }
namespace IxteMex.Common.Processes { }
namespace IxteMex.Common.ReceiptLayout { }
namespace IxteMex.Common.ReceiptPrinting { }
namespace IxteMex.Common.ReceiptPrinting.Indicators { }
namespace IxteMex.Common.ReceiptPrinting.Indicators.Usn { }
namespace IxteMex.Common.ReceiptPrinting.Indicators.Usn.PaymentMethod { }
namespace IxteMex.Common.Receipts { }
namespace IxteMex.Common.Receipts.Fiscalization { }
namespace IxteMex.Common.Receipts.Fiscalization.ProcessEventDataContracts { }
namespace IxteMex.Common.Receipts.Services { }
namespace IxteMex.Common.Receipts.Services.Fiscalization { }
namespace IxteMex.Common.Relocation { }
namespace IxteMex.Common.Relocation.DeviceActions { }
namespace IxteMex.Common.Remotes { }
namespace IxteMex.Common.Resources.Theme { }
namespace IxteMex.Common.RetailApi { }
namespace IxteMex.Common.RetailApi.Models { }
namespace IxteMex.Common.Security { }
namespace IxteMex.Common.Shuffle { }
namespace IxteMex.Common.Support { }
namespace IxteMex.Common.Uis { }
namespace IxteMex.Common.Units { }
namespace IxteMex.Common.Utils.Implementation { }
namespace IxteMex.Common.Views { }
namespace IxteMex.Common.Views.Controllers { }
namespace IxteMex.Common.Views.Controllers.Core { }
namespace IxteMex.Common.Webview { }
namespace IxteMex.Common.Workflow { }
namespace IxteMex.Common.WpfHelpers { }
namespace IxteMex.Common.WpfHelpers.Input { }
namespace IxteMex.Common.WpfHelpers.Input.Events { }
