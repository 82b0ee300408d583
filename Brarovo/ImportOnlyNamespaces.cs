// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.ApplicationLogging
{
}

namespace Brarovo.BancCards
{
}

namespace Brarovo.BraratroPay
{
}

namespace Brarovo.BrarovoProfiler
{
}

namespace Brarovo.CashEmulation
{
}

namespace Brarovo.CommonDataObjects
{
}

namespace Brarovo.CommonLibrary
{
}

namespace Brarovo.CommonUi
{
}

namespace Brarovo.CommonUtils
{
}

namespace Brarovo.Communications
{
}

namespace Brarovo.Controllers
{
}

namespace Brarovo.CrossPlatform
{
}

namespace Brarovo.Cs
{
}

namespace Brarovo.DataChangesApplying
{
}

namespace Brarovo.DataContracts
{
}

namespace Brarovo.DataConversion
{
}

namespace Brarovo.DeflatedPriceLists
{
}

namespace Brarovo.Determinable
{
}

namespace Brarovo.DiscountsAndProductsSpecifications
{
}

namespace Brarovo.Domain
{
}

namespace Brarovo.EKLZEmulation
{
}

namespace Brarovo.Editors
{
}

namespace Brarovo.Editors.Annotations
{
}

namespace Brarovo.Events
{
}

namespace Brarovo.ExceptionHandling
{
}

namespace Brarovo.ExciseStamps
{
}

namespace Brarovo.ExternalAuthDevices
{
}

namespace Brarovo.Fiscal2
{
}

namespace Brarovo.FiscalPrinterSpecialCard
{
}

namespace Brarovo.FrontApi
{
}

namespace Brarovo.FrontApi.V6.Common.Data.Egais
{
}

namespace Brarovo.FrontLogic
{
}

namespace Brarovo.FrontPlugins
{
}

namespace Brarovo.HotkeySettings
{
}

namespace Brarovo.Infrastructure
{
}

namespace Brarovo.InputProcessors
{
}

namespace Brarovo.Int64Math
{
}

namespace Brarovo.Integration
{
}

namespace Brarovo.InternalPaymentSystems
{
}

namespace Brarovo.Interop
{
}

namespace Brarovo.Jobs
{
}

namespace Brarovo.KkmProcessing
{
}

namespace Brarovo.LicenseUsageLogger
{
}

namespace Brarovo.Licenses
{
}

namespace Brarovo.MainCashServer
{
}

namespace Brarovo.Management
{
}

namespace Brarovo.Management.Bo.ApiDto
{
}

namespace Brarovo.MobileServer
{
}

namespace Brarovo.ModernDelivery
{
}

namespace Brarovo.MsgPack
{
}

namespace Brarovo.MsgPack.Serializers
{
}

namespace Brarovo.MvcFramework
{
}

namespace Brarovo.Nancy
{
}

namespace Brarovo.Net
{
}

namespace Brarovo.OnlineOrdering
{
}

namespace Brarovo.OnlinePayments
{
}

namespace Brarovo.PaymentControllers
{
}

namespace Brarovo.Pci
{
}

namespace Brarovo.PermissionSettings
{
}

namespace Brarovo.Presentation
{
}

namespace Brarovo.Presentation.UI.Common.Xaml
{
}

namespace Brarovo.PromotionsService
{
}

namespace Brarovo.Pseudofiscal
{
}

namespace Brarovo.Reactive
{
}

namespace Brarovo.Reftables
{
}

namespace Brarovo.Reporting
{
}

namespace Brarovo.ServerAPI
{
}

namespace Brarovo.ServerResources
{
}

namespace Brarovo.ServerRights
{
}

namespace Brarovo.ServiceClient
{
}

namespace Brarovo.Struct
{
}

namespace Brarovo.Targeting
{
}

namespace Brarovo.TempStorages
{
}

namespace Brarovo.ThirdParty
{
}

namespace Brarovo.Threading
{
}

namespace Brarovo.Translit
{
}

namespace Brarovo.Utilities
{
}

namespace Brarovo.WPF
{
}

namespace Brarovo.Wcf
{
}

namespace Brarovo.Workflows
{
}

// Imported by 015 files that are still out (V7, V9, V9Preview2, V10Preview2); declared so their
// directives resolve. Any type those files take from them shows when they come in.

namespace Brarovo.Logging
{
}

namespace Brarovo.Logging.Audit
{
}

// Imported by 015 V9 OperationServiceInternal.PaymentSystemAndDeviceFactories and .EgaisEvents (still out); declared so their directives
// resolve. Any type those files take from them shows when they come in.

namespace Brarovo.CrossPlatform.Utils
{
}

namespace Brarovo.Payment.Types.Fiscal
{
}

namespace Brarovo.Tasks.Printing.Fiscal
{
}
