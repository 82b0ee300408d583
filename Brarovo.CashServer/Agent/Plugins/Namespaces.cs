// Namespaces of Brarovo.CashServer that first-commit files import (using directives) but take no
// type from. They are declared here so those directives resolve. Names that would hide another
// namespace from code inside Brarovo.CashServer (Common, Core, Framework, Data.Data, ...) are not among them.

namespace Brarovo.CashServer.Agent.Plugins
{
}

namespace Brarovo.CashServer.Agent.Plugins.Messaging
{
}

namespace Brarovo.CashServer.Agent.PowerDevice
{
}

namespace Brarovo.CashServer.Api.Cash
{
}

namespace Brarovo.CashServer.CastCodes
{
}

namespace Brarovo.CashServer.ChequeProcessing.TaskRepository
{
}

namespace Brarovo.CashServer.Commands.Discounts
{
}

namespace Brarovo.CashServer.Commands.ServiceChargeCommands
{
}

namespace Brarovo.CashServer.Commands.Users
{
}

namespace Brarovo.CashServer.Common.Data
{
}

namespace Brarovo.CashServer.Common.Extensions
{
}

namespace Brarovo.CashServer.Common.Ipc.Connection
{
}

namespace Brarovo.CashServer.Common.Validation
{
}

namespace Brarovo.CashServer.Communication.Processing
{
}

namespace Brarovo.CashServer.Configs.Caching
{
}

namespace Brarovo.CashServer.Configs.CashServer.Settings
{
}

namespace Brarovo.CashServer.Configs.Classes.CashServerConfig
{
}

namespace Brarovo.CashServer.Configs.Cooking
{
}

namespace Brarovo.CashServer.Configs.Core
{
}

namespace Brarovo.CashServer.Configs.Data
{
}

namespace Brarovo.CashServer.Configs.DeliveryRestrictions
{
}

namespace Brarovo.CashServer.Configs.Entities
{
}

namespace Brarovo.CashServer.Configs.ServerConfig
{
}

namespace Brarovo.CashServer.Configs.Services.Interfaces
{
}

namespace Brarovo.CashServer.Configs.Small
{
}

namespace Brarovo.CashServer.Configs.Template
{
}

namespace Brarovo.CashServer.Configs.V2
{
}

namespace Brarovo.CashServer.Configuration
{
}

namespace Brarovo.CashServer.Core.Common
{
}

namespace Brarovo.CashServer.Core.Extensions
{
}

namespace Brarovo.CashServer.CustomerCategories
{
}

namespace Brarovo.CashServer.Data.BraratroCard
{
}

namespace Brarovo.CashServer.Data.Common
{
}

namespace Brarovo.CashServer.Data.Contracts.Local.Response.Cashless
{
}

namespace Brarovo.CashServer.Data.Conversion
{
}

namespace Brarovo.CashServer.Data.CurrentState
{
}

namespace Brarovo.CashServer.Data.DI
{
}

namespace Brarovo.CashServer.Data.Dal.Deletion
{
}

namespace Brarovo.CashServer.Data.Database
{
}

namespace Brarovo.CashServer.Data.DatabaseServices
{
}

namespace Brarovo.CashServer.Data.DiData
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.CookingCheques
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Dictionaries
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.LocalDiscounts
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.Search
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.OrderCoursingItems
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.OrderCoursingItems.Preorders
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.OrderPayments
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Orders
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.PriceListEntry
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ResourceManagement
{
}

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.SalesHistory
{
}

namespace Brarovo.CashServer.Data.Entities.DatabaseServices
{
}

namespace Brarovo.CashServer.Data.Entities.Equipment
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Communications.Config
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Core
{
}

namespace Brarovo.CashServer.Data.Entities.Events.GlobalErrors
{
}

namespace Brarovo.CashServer.Data.Entities.Events.ItemSaleEvents
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Sales.Payments
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Cancellation
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Cheque
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Contragents
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.CreateOrUpdate
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.DELETE
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Dataset
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.IPS
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Invoices
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Payments
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Picking
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.ProductsChange
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Regions
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Storning
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.Tables
{
}

namespace Brarovo.CashServer.Data.Entities.Events.Transactions.UPDATE
{
}

namespace Brarovo.CashServer.Data.Entities.Filters
{
}

namespace Brarovo.CashServer.Data.Entities.Filters.Orders
{
}

namespace Brarovo.CashServer.Data.Entities.Helpers
{
}

namespace Brarovo.CashServer.Data.Entities.Internal
{
}

namespace Brarovo.CashServer.Data.Entities.LocalEntities.LocalFiscalization
{
}

namespace Brarovo.CashServer.Data.Entities.LocalEntities.Reserves
{
}

namespace Brarovo.CashServer.Data.Entities.Localization
{
}

namespace Brarovo.CashServer.Data.Entities.Objects
{
}

namespace Brarovo.CashServer.Data.Entities.Objects.Cheques.PrintTemplates
{
}

namespace Brarovo.CashServer.Data.Entities.Objects.Common
{
}

namespace Brarovo.CashServer.Data.Entities.Objects.Delivery
{
}

namespace Brarovo.CashServer.Data.Entities.Objects.Inventory
{
}

namespace Brarovo.CashServer.Data.Entities.Orders
{
}

namespace Brarovo.CashServer.Data.Entities.Plugins.Common
{
}

namespace Brarovo.CashServer.Data.Entities.Plugins.PrintTemplate
{
}

namespace Brarovo.CashServer.Data.Entities.Plugins.ReportGenerator
{
}

namespace Brarovo.CashServer.Data.Entities.PriceList
{
}

namespace Brarovo.CashServer.Data.Entities.Products
{
}

namespace Brarovo.CashServer.Data.Entities.V2
{
}

namespace Brarovo.CashServer.Data.Enums
{
}

namespace Brarovo.CashServer.Data.Errors
{
}

namespace Brarovo.CashServer.Data.Exceptions
{
}

namespace Brarovo.CashServer.Data.Extensions
{
}

namespace Brarovo.CashServer.Data.Extensions.EntityChecksums
{
}

namespace Brarovo.CashServer.Data.FrontAgentMessages
{
}

namespace Brarovo.CashServer.Data.FrontEvents.Coursing
{
}

namespace Brarovo.CashServer.Data.Hierarchy
{
}

namespace Brarovo.CashServer.Data.Hierarchy.Users.Structure
{
}

namespace Brarovo.CashServer.Data.Interfaces
{
}

namespace Brarovo.CashServer.Data.Ipc.Autofac
{
}

namespace Brarovo.CashServer.Data.Ipc.Autofac.Communication
{
}

namespace Brarovo.CashServer.Data.Ipc.Autofac.Communication.Dtos
{
}

namespace Brarovo.CashServer.Data.LocalSettings
{
}

namespace Brarovo.CashServer.Data.Loyalty
{
}

namespace Brarovo.CashServer.Data.Loyalty.LoyaltyWallets
{
}

namespace Brarovo.CashServer.Data.Metadata
{
}

namespace Brarovo.CashServer.Data.Models.Configs.PrinterConfigs.TemplateParameters
{
}

namespace Brarovo.CashServer.Data.NonPersistedEntity.StopList
{
}

namespace Brarovo.CashServer.Data.OperationDate
{
}

namespace Brarovo.CashServer.Data.Orders.DataObjects
{
}

namespace Brarovo.CashServer.Data.Orders.NotPersistedEntries
{
}

namespace Brarovo.CashServer.Data.Orders.SetOperations.CollectionOperations
{
}

namespace Brarovo.CashServer.Data.OutputData
{
}

namespace Brarovo.CashServer.Data.Packets.Cashier
{
}

namespace Brarovo.CashServer.Data.PayInOut
{
}

namespace Brarovo.CashServer.Data.Plugins.Printing
{
}

namespace Brarovo.CashServer.Data.PrintTemplates
{
}

namespace Brarovo.CashServer.Data.Queries
{
}

namespace Brarovo.CashServer.Data.Queries.Cashier
{
}

namespace Brarovo.CashServer.Data.Queries.EventLog
{
}

namespace Brarovo.CashServer.Data.ReadWrite
{
}

namespace Brarovo.CashServer.Data.Sales
{
}

namespace Brarovo.CashServer.Data.Serializing.CashServerCacheTypes
{
}

namespace Brarovo.CashServer.Data.ServiceQueue
{
}

namespace Brarovo.CashServer.Data.Tasks
{
}

namespace Brarovo.CashServer.Data.TimePayService
{
}

namespace Brarovo.CashServer.Data.Trackers
{
}

namespace Brarovo.CashServer.Data.Types.Payments
{
}

namespace Brarovo.CashServer.Data.Users
{
}

namespace Brarovo.CashServer.Data.Utils
{
}

namespace Brarovo.CashServer.Data.Utils.RepositoryAccess
{
}

namespace Brarovo.CashServer.Data.XmlSerialization
{
}

namespace Brarovo.CashServer.Dataflow
{
}

namespace Brarovo.CashServer.Dataflow.Data
{
}

namespace Brarovo.CashServer.Dataflow.Entities
{
}

namespace Brarovo.CashServer.Device.Printing
{
}

namespace Brarovo.CashServer.EntitiesCommands
{
}

namespace Brarovo.CashServer.EntityBuilders.Dictionaries
{
}

namespace Brarovo.CashServer.EntityBuilders.RootOperation
{
}

namespace Brarovo.CashServer.Errors
{
}

namespace Brarovo.CashServer.Exceptions.Discounts
{
}

namespace Brarovo.CashServer.HighLevelDb.Extensions.AdoNet
{
}

namespace Brarovo.CashServer.Hosting
{
}

namespace Brarovo.CashServer.IpcServices
{
}

namespace Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities.History
{
}

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities.ColumnTypes
{
}

namespace Brarovo.CashServer.LinqToDB.MemberAccessor
{
}

namespace Brarovo.CashServer.LinqToDB.MonoSerialization
{
}

namespace Brarovo.CashServer.LinqToDB.Sqlite
{
}

namespace Brarovo.CashServer.Logic.Licenses
{
}

namespace Brarovo.CashServer.Logic.Statistics.Actions.Orders
{
}

namespace Brarovo.CashServer.Logic.Statistics.Actions.Payments
{
}

namespace Brarovo.CashServer.Managers.Extensions
{
}

namespace Brarovo.CashServer.MobileExtensions
{
}

namespace Brarovo.CashServer.Mutation
{
}

namespace Brarovo.CashServer.Mutation.Data
{
}

namespace Brarovo.CashServer.OrdersExchange
{
}

namespace Brarovo.CashServer.OrdersExchange.Contracts.Kitchens
{
}

namespace Brarovo.CashServer.PaymentSystem.Base.ViewModels
{
}

namespace Brarovo.CashServer.PaymentSystem.FiscalHelpers
{
}

namespace Brarovo.CashServer.Position
{
}

namespace Brarovo.CashServer.Print
{
}

namespace Brarovo.CashServer.Printing
{
}

namespace Brarovo.CashServer.Printing.Implementation
{
}

namespace Brarovo.CashServer.Printing.PostPrintingActions
{
}

namespace Brarovo.CashServer.Reports.OrderSaleEvents
{
}

namespace Brarovo.CashServer.Sync.Entity
{
}

namespace Brarovo.CashServer.Sync.Kitchen
{
}

namespace Brarovo.CashServer.TimePay.Services.DataContracts
{
}

namespace Brarovo.CashServer.TouchScreen
{
}

namespace Brarovo.CashServer.Transactions
{
}

namespace Brarovo.CashServer.Tx
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Additional
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Extensions
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Helpers
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Legacy
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Persistence
{
}

namespace Brarovo.CashServer.UpgradeTool.Core.Services
{
}

namespace Brarovo.CashServer.Utilities
{
}

namespace Brarovo.CashServer.Utilities.Extensions
{
}

namespace Brarovo.CashServer.Utilities.Organization
{
}

namespace Brarovo.CashServer.Utilities.Printing
{
}

namespace Brarovo.CashServer.Utilities.Serialization
{
}

namespace Brarovo.CashServer.Utility.Helpers
{
}

namespace Brarovo.CashServer.Utils
{
}

namespace Brarovo.CashServer.Utils.CloudBilling
{
}

namespace Brarovo.CashServer.Utils.Extensions
{
}

namespace Brarovo.CashServer.Utils.Helpers
{
}

namespace Brarovo.CashServer.ViewModels.UI
{
}

// Namespaces of Brarovo.CashServer.Services (and two of Brarovo.CashServer) that only 005's service
// pieces import, taking no type from them.

namespace Brarovo.CashServer.Agent.CustomerDisplay
{
}

namespace Brarovo.CashServer.BraratroCard51
{
}

namespace Brarovo.CashServer.Services.ApiExtensions
{
}

namespace Brarovo.CashServer.Services.Authorization
{
}

namespace Brarovo.CashServer.Services.CashDrawers
{
}

namespace Brarovo.CashServer.Services.CashRegisters
{
}

namespace Brarovo.CashServer.Services.Contracts.Menu
{
}

namespace Brarovo.CashServer.Services.Cti.OriginationCall
{
}

namespace Brarovo.CashServer.Services.Data.Authorization
{
}

namespace Brarovo.CashServer.Services.Data.BraratroCard
{
}

namespace Brarovo.CashServer.Services.Data.BraratroCard5
{
}

namespace Brarovo.CashServer.Services.Data.CashDrawers
{
}

namespace Brarovo.CashServer.Services.Data.CashDrawers.External
{
}

namespace Brarovo.CashServer.Services.Data.Default
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.Operation
{
}

namespace Brarovo.CashServer.Services.Data.Money
{
}

namespace Brarovo.CashServer.Services.Data.Money.NetSystems
{
}

namespace Brarovo.CashServer.Services.Data.Operations
{
}

namespace Brarovo.CashServer.Services.Data.Phones
{
}

namespace Brarovo.CashServer.Services.Data.Prepay
{
}

namespace Brarovo.CashServer.Services.Data.Tables
{
}

namespace Brarovo.CashServer.Services.Deliveries
{
}

namespace Brarovo.CashServer.Services.Devices
{
}

namespace Brarovo.CashServer.Services.Discounts
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Orders.Items
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Payments
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Tables
{
}

namespace Brarovo.CashServer.Services.FrontEvents
{
}

namespace Brarovo.CashServer.Services.KitchenOrders
{
}

namespace Brarovo.CashServer.Services.MarkingCodes
{
}

namespace Brarovo.CashServer.Services.Model.Front
{
}

namespace Brarovo.CashServer.Services.Notification
{
}

namespace Brarovo.CashServer.Services.Notifications
{
}

namespace Brarovo.CashServer.Services.Operation
{
}

namespace Brarovo.CashServer.Services.Orders
{
}

namespace Brarovo.CashServer.Services.Orders.Discounts
{
}

namespace Brarovo.CashServer.Services.Other
{
}

namespace Brarovo.CashServer.Services.Processors
{
}

namespace Brarovo.CashServer.Services.Processors.FiscalReceiptPrinters
{
}

namespace Brarovo.CashServer.Services.Request
{
}

namespace Brarovo.CashServer.Services.Scales
{
}

namespace Brarovo.CashServer.Services.Settings
{
}

namespace Brarovo.CashServer.Services.Tables
{
}

namespace Brarovo.CashServer.Services.Tables.Halls
{
}

namespace Brarovo.CashServer.Services.Terminals.TerminalDevices
{
}

namespace Brarovo.CashServer.Services.Transport.FileReceiverService
{
}

namespace Brarovo.CashServer.Services.Transport.FileSenderService
{
}

// More Brarovo.CashServer.Services namespaces only 005's files import (no code under their parent
// namespace uses their last name, so they hide nothing).

namespace Brarovo.CashServer.Services.Actions
{
}

namespace Brarovo.CashServer.Services.CollectibleCards.Exceptions
{
}

namespace Brarovo.CashServer.Services.Config.CafeSetup
{
}

namespace Brarovo.CashServer.Services.Configs.Cooking
{
}

namespace Brarovo.CashServer.Services.Configuration
{
}

namespace Brarovo.CashServer.Services.CourseDispatcher.Events.Models
{
}

namespace Brarovo.CashServer.Services.CourseDispatcherPreparing.Events
{
}

namespace Brarovo.CashServer.Services.CourseDispatcherPreparing.Events.OrderEvents
{
}

namespace Brarovo.CashServer.Services.DAL
{
}

namespace Brarovo.CashServer.Services.DAL.FlowTypes
{
}

namespace Brarovo.CashServer.Services.Data.Cheques
{
}

namespace Brarovo.CashServer.Services.Data.Configs
{
}

namespace Brarovo.CashServer.Services.Data.Configuration
{
}

namespace Brarovo.CashServer.Services.Data.Credentials
{
}

namespace Brarovo.CashServer.Services.Data.DeliveryRestrictions
{
}

namespace Brarovo.CashServer.Services.Data.Egais
{
}

namespace Brarovo.CashServer.Services.Data.Events.EventsData.Cheque
{
}

namespace Brarovo.CashServer.Services.Data.Exceptions
{
}

namespace Brarovo.CashServer.Services.Data.IikoCard51
{
}

namespace Brarovo.CashServer.Services.Data.IikoCard51.Contracts
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.Exceptions.ClientSide
{
}

namespace Brarovo.CashServer.Services.Data.MainCash
{
}

namespace Brarovo.CashServer.Services.Data.MainCash.Types
{
}

namespace Brarovo.CashServer.Services.Data.MoneyData.PayInOut
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Bill
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Documents
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Kitchen
{
}

namespace Brarovo.CashServer.Services.Data.PriceList.CookingPlaceType
{
}

namespace Brarovo.CashServer.Services.Data.ProcessingOrders.Extensions
{
}

namespace Brarovo.CashServer.Services.Data.Reports.Converter
{
}

namespace Brarovo.CashServer.Services.Data.Restaurant
{
}

namespace Brarovo.CashServer.Services.Data.Stimulsoft
{
}

namespace Brarovo.CashServer.Services.Data.Stimulsoft.Cheque
{
}

namespace Brarovo.CashServer.Services.Data.Users.Role
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Configs
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Extensions
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Payment
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.PriceList
{
}

namespace Brarovo.CashServer.Services.Exceptions.DeliveryRestrictions
{
}

namespace Brarovo.CashServer.Services.Exceptions.PriceList
{
}

namespace Brarovo.CashServer.Services.Facades.Kiosks.Payment
{
}

namespace Brarovo.CashServer.Services.FrontUpdate.FrontUpdateService
{
}

namespace Brarovo.CashServer.Services.Helpers.Orders.Extensions
{
}

namespace Brarovo.CashServer.Services.Helpers.Upgrade
{
}

namespace Brarovo.CashServer.Services.Hosting.Extensions.DependencyInjection
{
}

namespace Brarovo.CashServer.Services.Integration.Loyalty.Payment
{
}

namespace Brarovo.CashServer.Services.Jobs.Templates
{
}

namespace Brarovo.CashServer.Services.Kitchen.Extensions
{
}

namespace Brarovo.CashServer.Services.Localization.Credentials
{
}

namespace Brarovo.CashServer.Services.Lst.Client
{
}

namespace Brarovo.CashServer.Services.Nomenclature.Extensions
{
}

namespace Brarovo.CashServer.Services.Psp.Extensions
{
}

namespace Brarovo.CashServer.Services.Psp.Util
{
}

namespace Brarovo.CashServer.Services.RFID.Events
{
}

namespace Brarovo.CashServer.Services.Statistics.Extensions
{
}

namespace Brarovo.CashServer.Services.Validator
{
}
