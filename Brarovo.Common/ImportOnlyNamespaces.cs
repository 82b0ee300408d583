// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.Common.Abstability
{
}

namespace Brarovo.Common.Annotations
{
}

namespace Brarovo.Common.Applications
{
}

namespace Brarovo.Common.Assemblies
{
}

namespace Brarovo.Common.AsyncPrinting
{
}

namespace Brarovo.Common.Attributes
{
}

namespace Brarovo.Common.Auth
{
}

namespace Brarovo.Common.Bases
{
}

namespace Brarovo.Common.Bluetooth
{
}

namespace Brarovo.Common.Caching
{
}

namespace Brarovo.Common.Cash
{
}

namespace Brarovo.Common.Cash.MapiModel
{
}

namespace Brarovo.Common.CashReceipt
{
}

namespace Brarovo.Common.CertServices
{
}

namespace Brarovo.Common.CodeAnnotations
{
}

namespace Brarovo.Common.Collections
{
}

namespace Brarovo.Common.ComponentModel
{
}

namespace Brarovo.Common.Components
{
}

namespace Brarovo.Common.Controls
{
}

namespace Brarovo.Common.Core
{
}

namespace Brarovo.Common.Crm
{
}

namespace Brarovo.Common.Currency
{
}

namespace Brarovo.Common.Dal
{
}

namespace Brarovo.Common.Data.Operations
{
}

namespace Brarovo.Common.DbTypes
{
}

namespace Brarovo.Common.Deployment
{
}

namespace Brarovo.Common.Design
{
}

namespace Brarovo.Common.Dynamic
{
}

namespace Brarovo.Common.Enums
{
}

namespace Brarovo.Common.Environment
{
}

namespace Brarovo.Common.Errors
{
}

namespace Brarovo.Common.Expressions
{
}

namespace Brarovo.Common.Expressions2
{
}

namespace Brarovo.Common.Files
{
}

namespace Brarovo.Common.Functional
{
}

namespace Brarovo.Common.InfrastructureApi
{
}

namespace Brarovo.Common.Lib
{
}

namespace Brarovo.Common.Licensing.BusinessModules
{
}

namespace Brarovo.Common.Licensing.BusinessModules.Native
{
}

namespace Brarovo.Common.ListOfValues
{
}

namespace Brarovo.Common.LiveTemplates
{
}

namespace Brarovo.Common.Logging
{
}

namespace Brarovo.Common.MetaInfo
{
}

namespace Brarovo.Common.Modules
{
}

namespace Brarovo.Common.Mvp
{
}

namespace Brarovo.Common.NumberValidation
{
}

namespace Brarovo.Common.OperationInfos
{
}

namespace Brarovo.Common.OperationResults
{
}

namespace Brarovo.Common.Plugins.Migrations
{
}

namespace Brarovo.Common.Primitives
{
}

namespace Brarovo.Common.PrintTemplates
{
}

namespace Brarovo.Common.PrintableDocuments
{
}

namespace Brarovo.Common.RetailCashRegister
{
}

namespace Brarovo.Common.Rfid
{
}

namespace Brarovo.Common.Rpc
{
}

namespace Brarovo.Common.Scheduler
{
}

namespace Brarovo.Common.Screenshot
{
}

namespace Brarovo.Common.Security
{
}

namespace Brarovo.Common.Service
{
}

namespace Brarovo.Common.ServiceCommon
{
}

namespace Brarovo.Common.ServiceModel.Client
{
}

namespace Brarovo.Common.Services.AccessControl
{
}

namespace Brarovo.Common.Services.DeliveryServices.UaeAddressingSystem
{
}

namespace Brarovo.Common.Services.ExecutionResults
{
}

namespace Brarovo.Common.Services.Helpers
{
}

namespace Brarovo.Common.Syncing
{
}

namespace Brarovo.Common.Ui.Async
{
}

namespace Brarovo.Common.Ui.BOs
{
}

namespace Brarovo.Common.Ui.BOs.Collections
{
}

namespace Brarovo.Common.Ui.BOs.Collections.Extensions
{
}

namespace Brarovo.Common.Ui.BOs.States
{
}

namespace Brarovo.Common.Ui.BrarovoWpfUi
{
}

namespace Brarovo.Common.Ui.Commands
{
}

namespace Brarovo.Common.Ui.Core
{
}

namespace Brarovo.Common.Ui.DependencyLib
{
}

namespace Brarovo.Common.Ui.DeviceInteraction
{
}

namespace Brarovo.Common.Ui.Dialogs
{
}

namespace Brarovo.Common.Ui.Entities
{
}

namespace Brarovo.Common.Ui.Eventful
{
}

namespace Brarovo.Common.Ui.Events
{
}

namespace Brarovo.Common.Ui.Extensions
{
}

namespace Brarovo.Common.Ui.Keyboard
{
}

namespace Brarovo.Common.Ui.LayoutContracts
{
}

namespace Brarovo.Common.Ui.Log
{
}

namespace Brarovo.Common.Ui.LogicControls
{
}

namespace Brarovo.Common.Ui.Mvc
{
}

namespace Brarovo.Common.Ui.MvcFramework.AttachedProperties
{
}

namespace Brarovo.Common.Ui.MvcFramework.Commands
{
}

namespace Brarovo.Common.Ui.MvcFramework.Input
{
}

namespace Brarovo.Common.Ui.MvcFramework.ModelInterfaces
{
}

namespace Brarovo.Common.Ui.MvcFramework.Popups
{
}

namespace Brarovo.Common.Ui.MvcFramework.ViewSections
{
}

namespace Brarovo.Common.Ui.MvcFramework.Views
{
}

namespace Brarovo.Common.Ui.Retail
{
}

namespace Brarovo.Common.Ui.UiLayer
{
}

namespace Brarovo.Common.Ui.ViewInterfaces
{
}

namespace Brarovo.Common.Undo
{
}

namespace Brarovo.Common.Util
{
}

namespace Brarovo.Common.Utility
{
}

namespace Brarovo.Common.Utils
{
}

namespace Brarovo.Common.Validation
{
}

namespace Brarovo.Common.XmlSerialization
{
}
