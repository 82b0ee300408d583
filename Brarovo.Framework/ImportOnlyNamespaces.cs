// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve. (Brarovo.Framework.Resources hides
// Brarovo.Framework.Properties.Resources from code inside Brarovo.Framework.* that names it
// "Resources": such code names it in full.)

namespace Brarovo.Framework.AccessNet
{
}

namespace Brarovo.Framework.Api
{
}

namespace Brarovo.Framework.Api.Helpers
{
}

namespace Brarovo.Framework.Api.Migrations
{
}

namespace Brarovo.Framework.Aspects
{
}

namespace Brarovo.Framework.Async
{
}

namespace Brarovo.Framework.Audit
{
}

namespace Brarovo.Framework.Authorization
{
}

namespace Brarovo.Framework.Autofac
{
}

namespace Brarovo.Framework.Auxiliaries
{
}

namespace Brarovo.Framework.BaseTypes
{
}

namespace Brarovo.Framework.Bcl
{
}

namespace Brarovo.Framework.Binding
{
}

namespace Brarovo.Framework.Build
{
}

namespace Brarovo.Framework.Business
{
}

namespace Brarovo.Framework.Business.Reports.Notification
{
}

namespace Brarovo.Framework.BusinessLogic
{
}

namespace Brarovo.Framework.BusinessLogic.Registration
{
}

namespace Brarovo.Framework.BusinessTransactions
{
}

namespace Brarovo.Framework.BusinessTransactions.OrderPreparationZones
{
}

namespace Brarovo.Framework.Check
{
}

namespace Brarovo.Framework.CodeContracts
{
}

namespace Brarovo.Framework.Collecting
{
}

namespace Brarovo.Framework.Collections
{
}

namespace Brarovo.Framework.Commands
{
}

namespace Brarovo.Framework.Commands.Data
{
}

namespace Brarovo.Framework.Commands.Data.DocumentType
{
}

namespace Brarovo.Framework.Commands.Data.Store
{
}

namespace Brarovo.Framework.Common.Algorithms
{
}

namespace Brarovo.Framework.Common.Api
{
}

namespace Brarovo.Framework.Common.ApiExtensions
{
}

namespace Brarovo.Framework.Common.AssemblyLoading
{
}

namespace Brarovo.Framework.Common.Async
{
}

namespace Brarovo.Framework.Common.AsyncExtensions
{
}

namespace Brarovo.Framework.Common.Attributes
{
}

namespace Brarovo.Framework.Common.BL
{
}

namespace Brarovo.Framework.Common.BulkCopy
{
}

namespace Brarovo.Framework.Common.Caching
{
}

namespace Brarovo.Framework.Common.Calculation
{
}

namespace Brarovo.Framework.Common.CardProcessor.Gateway
{
}

namespace Brarovo.Framework.Common.CardProcessor.Processors
{
}

namespace Brarovo.Framework.Common.CardProcessor.Processors.PreProcessors
{
}

namespace Brarovo.Framework.Common.Cloneable
{
}

namespace Brarovo.Framework.Common.CodeContracts
{
}

namespace Brarovo.Framework.Common.CodeDom
{
}

namespace Brarovo.Framework.Common.CodePages
{
}

namespace Brarovo.Framework.Common.Collections
{
}

namespace Brarovo.Framework.Common.Collections.Domain
{
}

namespace Brarovo.Framework.Common.Common
{
}

namespace Brarovo.Framework.Common.Common.Contract
{
}

namespace Brarovo.Framework.Common.CommonClasses
{
}

namespace Brarovo.Framework.Common.CommonLogging
{
}

namespace Brarovo.Framework.Common.Concurrent
{
}

namespace Brarovo.Framework.Common.Config
{
}

namespace Brarovo.Framework.Common.Configuration
{
}

namespace Brarovo.Framework.Common.Connections
{
}

namespace Brarovo.Framework.Common.Contracts
{
}

namespace Brarovo.Framework.Common.Core
{
}

namespace Brarovo.Framework.Common.Core.Services
{
}

namespace Brarovo.Framework.Common.Crypto
{
}

namespace Brarovo.Framework.Common.Data
{
}

namespace Brarovo.Framework.Common.Data.Account
{
}

namespace Brarovo.Framework.Common.Data.Blanks
{
}

namespace Brarovo.Framework.Common.Data.Disposables
{
}

namespace Brarovo.Framework.Common.DataAccess
{
}

namespace Brarovo.Framework.Common.DataAccess.Interceptors
{
}

namespace Brarovo.Framework.Common.DataContracts
{
}

namespace Brarovo.Framework.Common.Database
{
}

namespace Brarovo.Framework.Common.DateTimeToStringConvert
{
}

namespace Brarovo.Framework.Common.Db
{
}

namespace Brarovo.Framework.Common.DebugUtils
{
}

namespace Brarovo.Framework.Common.DebugUtils.DeviceState
{
}

namespace Brarovo.Framework.Common.Delivery
{
}

namespace Brarovo.Framework.Common.DependencyTracking
{
}

namespace Brarovo.Framework.Common.Discounts
{
}

namespace Brarovo.Framework.Common.Dms
{
}

namespace Brarovo.Framework.Common.Dp
{
}

namespace Brarovo.Framework.Common.Email
{
}

namespace Brarovo.Framework.Common.Events
{
}

namespace Brarovo.Framework.Common.Exceptions
{
}

namespace Brarovo.Framework.Common.ExportToExcel
{
}

namespace Brarovo.Framework.Common.Ext
{
}

namespace Brarovo.Framework.Common.Ext.Settings
{
}

namespace Brarovo.Framework.Common.Ext.Startup
{
}

namespace Brarovo.Framework.Common.Extensions
{
}

namespace Brarovo.Framework.Common.Extensions.NotificationGarantee
{
}

namespace Brarovo.Framework.Common.GlobalVariables
{
}

namespace Brarovo.Framework.Common.IO
{
}

namespace Brarovo.Framework.Common.InfrastructureApi
{
}

namespace Brarovo.Framework.Common.Io
{
}

namespace Brarovo.Framework.Common.IoC
{
}

namespace Brarovo.Framework.Common.Ipc
{
}

namespace Brarovo.Framework.Common.JetBrains
{
}

namespace Brarovo.Framework.Common.JoinIn
{
}

namespace Brarovo.Framework.Common.Json
{
}

namespace Brarovo.Framework.Common.JsonSerialization
{
}

namespace Brarovo.Framework.Common.License
{
}

namespace Brarovo.Framework.Common.Licensing
{
}

namespace Brarovo.Framework.Common.Lifetime
{
}

namespace Brarovo.Framework.Common.Lifetime.Events
{
}

namespace Brarovo.Framework.Common.Linq
{
}

namespace Brarovo.Framework.Common.Linq2Db
{
}

namespace Brarovo.Framework.Common.LinqExtensions
{
}

namespace Brarovo.Framework.Common.Locale
{
}

namespace Brarovo.Framework.Common.Localization
{
}

namespace Brarovo.Framework.Common.Localization.SideSpecific
{
}

namespace Brarovo.Framework.Common.Loyalty
{
}

namespace Brarovo.Framework.Common.MaybeError
{
}

namespace Brarovo.Framework.Common.Media
{
}

namespace Brarovo.Framework.Common.Memory
{
}

namespace Brarovo.Framework.Common.Memory.Conversion
{
}

namespace Brarovo.Framework.Common.MethodCalls
{
}

namespace Brarovo.Framework.Common.Network
{
}

namespace Brarovo.Framework.Common.Numeric
{
}

namespace Brarovo.Framework.Common.OLAP
{
}

namespace Brarovo.Framework.Common.ObjectPaths.Meta
{
}

namespace Brarovo.Framework.Common.ObjectTreeDumping
{
}

namespace Brarovo.Framework.Common.ObjectTreeParsing
{
}

namespace Brarovo.Framework.Common.Observer
{
}

namespace Brarovo.Framework.Common.Observers
{
}

namespace Brarovo.Framework.Common.OperationManager
{
}

namespace Brarovo.Framework.Common.OperationResultProcessors
{
}

namespace Brarovo.Framework.Common.Operations
{
}

namespace Brarovo.Framework.Common.Plugins
{
}

namespace Brarovo.Framework.Common.Plugins.Annotations
{
}

namespace Brarovo.Framework.Common.Print.Tags.Razor
{
}

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers.Printing
{
}

namespace Brarovo.Framework.Common.Print.VirtualTape.Fonts
{
}

namespace Brarovo.Framework.Common.Printing
{
}

namespace Brarovo.Framework.Common.Properties
{
}

namespace Brarovo.Framework.Common.PublicFrameworkGateway
{
}

namespace Brarovo.Framework.Common.Reactive
{
}

namespace Brarovo.Framework.Common.Reflection
{
}

namespace Brarovo.Framework.Common.RemotingHibernate
{
}

namespace Brarovo.Framework.Common.RemotingProcessing
{
}

namespace Brarovo.Framework.Common.ReplicationConfigurator
{
}

namespace Brarovo.Framework.Common.Reporting
{
}

namespace Brarovo.Framework.Common.Reporting.ReportBuilding
{
}

namespace Brarovo.Framework.Common.Reports
{
}

namespace Brarovo.Framework.Common.RequestHandling
{
}

namespace Brarovo.Framework.Common.Resources
{
}

namespace Brarovo.Framework.Common.Rpc
{
}

namespace Brarovo.Framework.Common.Runtime
{
}

namespace Brarovo.Framework.Common.Security
{
}

namespace Brarovo.Framework.Common.Serialization
{
}

namespace Brarovo.Framework.Common.ServiceBus
{
}

namespace Brarovo.Framework.Common.ServiceBus.Proxy
{
}

namespace Brarovo.Framework.Common.ServiceExtensions
{
}

namespace Brarovo.Framework.Common.Settings
{
}

namespace Brarovo.Framework.Common.Streams
{
}

namespace Brarovo.Framework.Common.ThreadSafeEvents
{
}

namespace Brarovo.Framework.Common.Threading
{
}

namespace Brarovo.Framework.Common.TimeServices
{
}

namespace Brarovo.Framework.Common.Types
{
}

namespace Brarovo.Framework.Common.Ui
{
}

namespace Brarovo.Framework.Common.Utility
{
}

namespace Brarovo.Framework.Common.Utils
{
}

namespace Brarovo.Framework.Common.WCF
{
}

namespace Brarovo.Framework.Common.Wpf
{
}

namespace Brarovo.Framework.Common.XmlSerialization.XmlFormat
{
}

namespace Brarovo.Framework.CommunicationLib
{
}

namespace Brarovo.Framework.Communications
{
}

namespace Brarovo.Framework.Communications.Sync
{
}

namespace Brarovo.Framework.ComponentModel
{
}

namespace Brarovo.Framework.ComponentModel.Extension
{
}

namespace Brarovo.Framework.Concurrent
{
}

namespace Brarovo.Framework.Config
{
}

namespace Brarovo.Framework.Config.Settings
{
}

namespace Brarovo.Framework.ConfigFiles
{
}

namespace Brarovo.Framework.ConfigFiles.ExtensionsSettings
{
}

namespace Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder
{
}

namespace Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder.Conditions
{
}

namespace Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder.Conditions.Operators
{
}

namespace Brarovo.Framework.ConfigFiles.ExtensionsSettings.AdvanceOrder.Conditions.Selectors
{
}

namespace Brarovo.Framework.Configuration
{
}

namespace Brarovo.Framework.ConfigurationFile
{
}

namespace Brarovo.Framework.Context
{
}

namespace Brarovo.Framework.Contract.Data
{
}

namespace Brarovo.Framework.Contracts
{
}

namespace Brarovo.Framework.Contracts.Fiscalization
{
}

namespace Brarovo.Framework.Core
{
}

namespace Brarovo.Framework.Core.Common
{
}

namespace Brarovo.Framework.Core.Common.CollectionExtensions
{
}

namespace Brarovo.Framework.Core.Data
{
}

namespace Brarovo.Framework.Core.Data.Queries
{
}

namespace Brarovo.Framework.Core.Futures
{
}

namespace Brarovo.Framework.Core.Resources
{
}

namespace Brarovo.Framework.CoreExtensions
{
}

namespace Brarovo.Framework.CorporateCustomers
{
}

namespace Brarovo.Framework.Data.Linq.Annotations
{
}

namespace Brarovo.Framework.DataDescription
{
}

namespace Brarovo.Framework.Db
{
}

namespace Brarovo.Framework.DeliveryRestrictions
{
}

namespace Brarovo.Framework.DeliveryRestrictions.Validator
{
}

namespace Brarovo.Framework.Dependency
{
}

namespace Brarovo.Framework.DependencyInjection.Attributes
{
}

namespace Brarovo.Framework.Deprecated
{
}

namespace Brarovo.Framework.Diagnostics
{
}

namespace Brarovo.Framework.Diagnostics.Print
{
}

namespace Brarovo.Framework.EgaisCommunication
{
}

namespace Brarovo.Framework.EgaisCommunication.Implementation
{
}

namespace Brarovo.Framework.EgaisCommunication.Implementation.Common
{
}

namespace Brarovo.Framework.EntityObjectsSynchronization
{
}

namespace Brarovo.Framework.EntityObjectsSynchronization.DataExchange
{
}

namespace Brarovo.Framework.ExceptionHandling
{
}

namespace Brarovo.Framework.ExceptionsHandling
{
}

namespace Brarovo.Framework.Expressions2
{
}

namespace Brarovo.Framework.Extensions
{
}

namespace Brarovo.Framework.Extensions.MarshalByRefLoggers
{
}

namespace Brarovo.Framework.External
{
}

namespace Brarovo.Framework.External.Common
{
}

namespace Brarovo.Framework.External.Common.Orders
{
}

namespace Brarovo.Framework.External.Common.Orders.Bills
{
}

namespace Brarovo.Framework.External.Common.Orders.Bills.Discount
{
}

namespace Brarovo.Framework.Functional
{
}

namespace Brarovo.Framework.FunctionalExtensions
{
}

namespace Brarovo.Framework.GeoTaskServices
{
}

namespace Brarovo.Framework.HelpEntities
{
}

namespace Brarovo.Framework.Helpers
{
}

namespace Brarovo.Framework.IO
{
}

namespace Brarovo.Framework.ImmutableList
{
}

namespace Brarovo.Framework.Injection
{
}

namespace Brarovo.Framework.Internals
{
}

namespace Brarovo.Framework.Ipc
{
}

namespace Brarovo.Framework.Ipc.Wcf
{
}

namespace Brarovo.Framework.IpcServiceFramework
{
}

namespace Brarovo.Framework.IpcServiceFramework.Client
{
}

namespace Brarovo.Framework.IpcServiceFramework.Client.Wcf
{
}

namespace Brarovo.Framework.Legacy
{
}

namespace Brarovo.Framework.Licensing
{
}

namespace Brarovo.Framework.Linq
{
}

namespace Brarovo.Framework.Linq2Db
{
}

namespace Brarovo.Framework.Linq2Db.Serializable
{
}

namespace Brarovo.Framework.Localization.Api
{
}

namespace Brarovo.Framework.Localization.Exceptions
{
}

namespace Brarovo.Framework.Localization.NetCore
{
}

namespace Brarovo.Framework.Localization.Resources
{
}

namespace Brarovo.Framework.Logging
{
}

namespace Brarovo.Framework.Main
{
}

namespace Brarovo.Framework.Main.Kitchen
{
}

namespace Brarovo.Framework.Maintenance
{
}

namespace Brarovo.Framework.Messaging
{
}

namespace Brarovo.Framework.Messaging.Consumers
{
}

namespace Brarovo.Framework.Misc
{
}

namespace Brarovo.Framework.Mobile
{
}

namespace Brarovo.Framework.Mobile.Configuration
{
}

namespace Brarovo.Framework.Model
{
}

namespace Brarovo.Framework.Model.Common.DataContracts
{
}

namespace Brarovo.Framework.Models
{
}

namespace Brarovo.Framework.Modularity
{
}

namespace Brarovo.Framework.Modules
{
}

namespace Brarovo.Framework.Net
{
}

namespace Brarovo.Framework.Net.Http
{
}

namespace Brarovo.Framework.NetCore
{
}

namespace Brarovo.Framework.NetCore.Common
{
}

namespace Brarovo.Framework.NetCore.Common.Protocol
{
}

namespace Brarovo.Framework.Notifications
{
}

namespace Brarovo.Framework.ObjectJuggler
{
}

namespace Brarovo.Framework.ObjectJuggler.Ui
{
}

namespace Brarovo.Framework.ObjectModel
{
}

namespace Brarovo.Framework.OperationServices
{
}

namespace Brarovo.Framework.Operations
{
}

namespace Brarovo.Framework.POS
{
}

namespace Brarovo.Framework.Patterns
{
}

namespace Brarovo.Framework.Patterns.Entity
{
}

namespace Brarovo.Framework.Persistence
{
}

namespace Brarovo.Framework.Phoning
{
}

namespace Brarovo.Framework.Physical
{
}

namespace Brarovo.Framework.Physical.Printer
{
}

namespace Brarovo.Framework.Physical.Printer.Port
{
}

namespace Brarovo.Framework.Portability
{
}

namespace Brarovo.Framework.PriceModifications
{
}

namespace Brarovo.Framework.PriceModifications.Extensions
{
}

namespace Brarovo.Framework.Printing
{
}

namespace Brarovo.Framework.Printing.Builders
{
}

namespace Brarovo.Framework.Printing.Commands
{
}

namespace Brarovo.Framework.Printing.Commands.Printers
{
}

namespace Brarovo.Framework.Printing.Commands.Printers.Fiscal
{
}

namespace Brarovo.Framework.Printing.Commands.Printers.Fiscal.Result
{
}

namespace Brarovo.Framework.Printing.Conversion
{
}

namespace Brarovo.Framework.Printing.Filters
{
}

namespace Brarovo.Framework.Printing.Framework
{
}

namespace Brarovo.Framework.Protobuf
{
}

namespace Brarovo.Framework.Reactive
{
}

namespace Brarovo.Framework.Reflection
{
}

namespace Brarovo.Framework.Remoting
{
}

namespace Brarovo.Framework.Remoting.Server
{
}

namespace Brarovo.Framework.Reports
{
}

namespace Brarovo.Framework.Reservation
{
}

namespace Brarovo.Framework.Reservation.Organization
{
}

namespace Brarovo.Framework.Reservation.Reservations
{
}

namespace Brarovo.Framework.Resources
{
}

namespace Brarovo.Framework.ResponseProcessing
{
}

namespace Brarovo.Framework.Rpc
{
}

namespace Brarovo.Framework.RxExt
{
}

namespace Brarovo.Framework.RxExt.Linq
{
}

namespace Brarovo.Framework.SDK
{
}

namespace Brarovo.Framework.SDK.Serialization
{
}

namespace Brarovo.Framework.Security.Authorization
{
}

namespace Brarovo.Framework.Security.Authorization.Membership
{
}

namespace Brarovo.Framework.Security.Identity
{
}

namespace Brarovo.Framework.Security.Identity.Principal
{
}

namespace Brarovo.Framework.Security.Licensing
{
}

namespace Brarovo.Framework.Security.UserSessions
{
}

namespace Brarovo.Framework.Security.UserSessions.ClientImpl
{
}

namespace Brarovo.Framework.Serialization.Json
{
}

namespace Brarovo.Framework.Serialization.JsonNet
{
}

namespace Brarovo.Framework.Serialization.StableNames
{
}

namespace Brarovo.Framework.Serialization.XML
{
}

namespace Brarovo.Framework.Serialization.Xml
{
}

namespace Brarovo.Framework.Serialization.XmlApi
{
}

namespace Brarovo.Framework.Serialization.XmlRpc
{
}

namespace Brarovo.Framework.Serialization.XmlRpc.Extensions
{
}

namespace Brarovo.Framework.Serialization.XmlRpc.Marshalling
{
}

namespace Brarovo.Framework.Serialization.XmlRpc.Marshalling.Registration
{
}

namespace Brarovo.Framework.Server
{
}

namespace Brarovo.Framework.Server.Settings
{
}

namespace Brarovo.Framework.Server.Triggers
{
}

namespace Brarovo.Framework.ServerApi
{
}

namespace Brarovo.Framework.ServerCloudLink
{
}

namespace Brarovo.Framework.ServerCloudLink.ResultParsers
{
}

namespace Brarovo.Framework.ServerFramework
{
}

namespace Brarovo.Framework.ServerFramework.Logging
{
}

namespace Brarovo.Framework.ServerFramework.Triggers
{
}

namespace Brarovo.Framework.ServerInfrastructure
{
}

namespace Brarovo.Framework.ServerInfrastructure.ErrorReporting
{
}

namespace Brarovo.Framework.ServiceModel
{
}

namespace Brarovo.Framework.ServiceStack
{
}

namespace Brarovo.Framework.Services.Authentication
{
}

namespace Brarovo.Framework.Services.ConnectionSettings
{
}

namespace Brarovo.Framework.Services.Language
{
}

namespace Brarovo.Framework.Services.MethodCall
{
}

namespace Brarovo.Framework.Services.Plugins
{
}

namespace Brarovo.Framework.Services.Plugins.UnitRestrictions
{
}

namespace Brarovo.Framework.Services.PrintServices
{
}

namespace Brarovo.Framework.Services.Remote
{
}

namespace Brarovo.Framework.Services.Security
{
}

namespace Brarovo.Framework.SoapNet.Caching
{
}

namespace Brarovo.Framework.SoftwareRestrictions
{
}

namespace Brarovo.Framework.Specifications
{
}

namespace Brarovo.Framework.Specifications.Equality
{
}

namespace Brarovo.Framework.Src.UI
{
}

namespace Brarovo.Framework.Src.UI.Binding
{
}

namespace Brarovo.Framework.Src.UI.Binding.Dp
{
}

namespace Brarovo.Framework.States
{
}

namespace Brarovo.Framework.SyncUtils
{
}

namespace Brarovo.Framework.TaskAcceptor
{
}

namespace Brarovo.Framework.Tasks
{
}

namespace Brarovo.Framework.Telemetry
{
}

namespace Brarovo.Framework.Tests
{
}

namespace Brarovo.Framework.Tests.Locks
{
}

namespace Brarovo.Framework.Threading
{
}

namespace Brarovo.Framework.Threading.Operations
{
}

namespace Brarovo.Framework.Threading.Operations.ModelOperations
{
}

namespace Brarovo.Framework.Timing
{
}

namespace Brarovo.Framework.UI.Common
{
}

namespace Brarovo.Framework.Ui
{
}

namespace Brarovo.Framework.Ui.ComponentModel
{
}

namespace Brarovo.Framework.Util
{
}

namespace Brarovo.Framework.Util.Extensions
{
}

namespace Brarovo.Framework.Utilities
{
}

namespace Brarovo.Framework.Utilities.Exceptions
{
}

namespace Brarovo.Framework.Utilities.Loggers
{
}

namespace Brarovo.Framework.Utilities.ParametersParsing
{
}

namespace Brarovo.Framework.Utility
{
}

namespace Brarovo.Framework.Utils
{
}

namespace Brarovo.Framework.Utils.CustomerNotification
{
}

namespace Brarovo.Framework.Utils.Exceptions
{
}

namespace Brarovo.Framework.Values
{
}

namespace Brarovo.Framework.ViewModel
{
}

namespace Brarovo.Framework.ViewModel.Common
{
}

namespace Brarovo.Framework.WCF
{
}

namespace Brarovo.Framework.Wcf
{
}

namespace Brarovo.Framework.Wcf.Client
{
}

namespace Brarovo.Framework.Wcf.Contracts
{
}

namespace Brarovo.Framework.WcfBrarovoEncoder
{
}

namespace Brarovo.Framework.WeakSerialization
{
}

namespace Brarovo.Framework.WinCtrl
{
}

namespace Brarovo.Framework.Windows.Extensions
{
}

namespace Brarovo.Framework.Wiring
{
}

namespace Brarovo.Framework.Wpf
{
}

namespace Brarovo.Framework.Wpf.Converters
{
}

namespace Brarovo.Framework.Wpf.UI
{
}

namespace Brarovo.Framework.Common.Validation
{
}

// Imported by 015 files that are still out (V6, V9Preview5, V9, V10Preview1); declared so their
// directives resolve. Any type those files take from them shows when they come in.

namespace Brarovo.Framework.Services.ExternalServices.FNMarkingService.FNMark46
{
}

namespace Brarovo.Framework.Services.IntermediateFunctional.Employees.Accounty
{
}

namespace Brarovo.Framework.Services.IntermediateFunctional.FiscalizationRequisites
{
}

namespace Brarovo.Framework.Services.Macros
{
}

namespace Brarovo.Framework.Services.Payment.Printing
{
}

namespace Brarovo.Framework.Services.Server.ApiExtensions
{
}
