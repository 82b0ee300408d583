// Namespaces that first-commit files import (using directives) but take no type from yet.
// They are declared here so those directives resolve. Names that would hide a type or another
// namespace from code inside Brarovo.CashServer.Services (Common, Data, Orders, Events, ...) are not among them.

namespace Brarovo.CashServer.Services.Additional
{
}

namespace Brarovo.CashServer.Services.Aggregator
{
}

namespace Brarovo.CashServer.Services.AggregatorDeliveryStatuses
{
}

namespace Brarovo.CashServer.Services.Analytics
{
}

namespace Brarovo.CashServer.Services.Api.Buttons.FrontEvents
{
}

namespace Brarovo.CashServer.Services.Api.Sales
{
}

namespace Brarovo.CashServer.Services.ApiProcessor
{
}

namespace Brarovo.CashServer.Services.AppConfigs
{
}

namespace Brarovo.CashServer.Services.Audit
{
}

namespace Brarovo.CashServer.Services.AuditV2
{
}

namespace Brarovo.CashServer.Services.AuditV2.Entities
{
}

namespace Brarovo.CashServer.Services.Availability
{
}

namespace Brarovo.CashServer.Services.BackgroundLoad
{
}

namespace Brarovo.CashServer.Services.Billing
{
}

namespace Brarovo.CashServer.Services.BraratroPay
{
}

namespace Brarovo.CashServer.Services.BusinessLogic
{
}

namespace Brarovo.CashServer.Services.CafeImplementations
{
}

namespace Brarovo.CashServer.Services.CardInstallation
{
}

namespace Brarovo.CashServer.Services.CashEntity.ExternalActions
{
}

namespace Brarovo.CashServer.Services.CashServerContract
{
}

namespace Brarovo.CashServer.Services.CashShifting
{
}

namespace Brarovo.CashServer.Services.Cashdrawers
{
}

namespace Brarovo.CashServer.Services.Cashing
{
}

namespace Brarovo.CashServer.Services.Cashing.Caches
{
}

namespace Brarovo.CashServer.Services.Chaining
{
}

namespace Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Builders
{
}

namespace Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Requests
{
}

namespace Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Responses
{
}

namespace Brarovo.CashServer.Services.Clients.CardReprint
{
}

namespace Brarovo.CashServer.Services.Clients.Context
{
}

namespace Brarovo.CashServer.Services.Clients.Loyalty
{
}

namespace Brarovo.CashServer.Services.Cloud.Processors
{
}

namespace Brarovo.CashServer.Services.Cloud.Tasks
{
}

namespace Brarovo.CashServer.Services.Cluster.ConfigSwitch.Impl
{
}

namespace Brarovo.CashServer.Services.CodingService
{
}

namespace Brarovo.CashServer.Services.CollectibleCards
{
}

namespace Brarovo.CashServer.Services.CollectibleCards.Impl
{
}

namespace Brarovo.CashServer.Services.CommandProcessing
{
}

namespace Brarovo.CashServer.Services.CommonUi
{
}

namespace Brarovo.CashServer.Services.Communication
{
}

namespace Brarovo.CashServer.Services.Communication.Server.FrontEntities
{
}

namespace Brarovo.CashServer.Services.Completables
{
}

namespace Brarovo.CashServer.Services.Config.Concrete
{
}

namespace Brarovo.CashServer.Services.ConfigWrapper
{
}

namespace Brarovo.CashServer.Services.Context
{
}

namespace Brarovo.CashServer.Services.Controllers
{
}

namespace Brarovo.CashServer.Services.Conversions
{
}

namespace Brarovo.CashServer.Services.Cookies
{
}

namespace Brarovo.CashServer.Services.CookingPlaces
{
}

namespace Brarovo.CashServer.Services.Core.Caches
{
}

namespace Brarovo.CashServer.Services.Core.Cashdrawer
{
}

namespace Brarovo.CashServer.Services.Core.Convert
{
}

namespace Brarovo.CashServer.Services.Core.Discounts.Policies
{
}

namespace Brarovo.CashServer.Services.Core.DomainExceptions
{
}

namespace Brarovo.CashServer.Services.Core.Eventing
{
}

namespace Brarovo.CashServer.Services.Core.Health.StatusInfo
{
}

namespace Brarovo.CashServer.Services.Core.PrepayTransit
{
}

namespace Brarovo.CashServer.Services.Core.ServiceHost
{
}

namespace Brarovo.CashServer.Services.Core.ServiceHost.WebServices
{
}

namespace Brarovo.CashServer.Services.Core.Validation
{
}

namespace Brarovo.CashServer.Services.CourseDispatcher
{
}

namespace Brarovo.CashServer.Services.CourseDispatcherPreparing
{
}

namespace Brarovo.CashServer.Services.CourseDispatcherPreparing.Entities.CookingPlaceGroups
{
}

namespace Brarovo.CashServer.Services.CourseDispatcherPreparing.Managers
{
}

namespace Brarovo.CashServer.Services.Coursing
{
}

namespace Brarovo.CashServer.Services.Data.Access
{
}

namespace Brarovo.CashServer.Services.Data.AggregatorCommissions
{
}

namespace Brarovo.CashServer.Services.Data.Aggregators.HttpRequests
{
}

namespace Brarovo.CashServer.Services.Data.AggregatorsProcessing
{
}

namespace Brarovo.CashServer.Services.Data.Agreements
{
}

namespace Brarovo.CashServer.Services.Data.Agreements.Payments
{
}

namespace Brarovo.CashServer.Services.Data.Amounts
{
}

namespace Brarovo.CashServer.Services.Data.Applications
{
}

namespace Brarovo.CashServer.Services.Data.Authentication
{
}

namespace Brarovo.CashServer.Services.Data.AutoPrint
{
}

namespace Brarovo.CashServer.Services.Data.BanquetReserves
{
}

namespace Brarovo.CashServer.Services.Data.BanquetReserves.Builders
{
}

namespace Brarovo.CashServer.Services.Data.BaseEntities
{
}

namespace Brarovo.CashServer.Services.Data.BillObservables
{
}

namespace Brarovo.CashServer.Services.Data.BillObservables.StorningOrder
{
}

namespace Brarovo.CashServer.Services.Data.Billing
{
}

namespace Brarovo.CashServer.Services.Data.BonusCards
{
}

namespace Brarovo.CashServer.Services.Data.BonusLoyaltyPrograms
{
}

namespace Brarovo.CashServer.Services.Data.Branding
{
}

namespace Brarovo.CashServer.Services.Data.BraratroBoardsData
{
}

namespace Brarovo.CashServer.Services.Data.BraratroCard51.DeliveryOrders
{
}

namespace Brarovo.CashServer.Services.Data.BrarovoPay
{
}

namespace Brarovo.CashServer.Services.Data.Broker.OrderEdit
{
}

namespace Brarovo.CashServer.Services.Data.Caches
{
}

namespace Brarovo.CashServer.Services.Data.Called
{
}

namespace Brarovo.CashServer.Services.Data.CardManipulation
{
}

namespace Brarovo.CashServer.Services.Data.Cards
{
}

namespace Brarovo.CashServer.Services.Data.Carts
{
}

namespace Brarovo.CashServer.Services.Data.Cash
{
}

namespace Brarovo.CashServer.Services.Data.CashOut
{
}

namespace Brarovo.CashServer.Services.Data.CashPayment
{
}

namespace Brarovo.CashServer.Services.Data.CashRegisters
{
}

namespace Brarovo.CashServer.Services.Data.CashierCallService
{
}

namespace Brarovo.CashServer.Services.Data.CertificateOfConformity
{
}

namespace Brarovo.CashServer.Services.Data.Checks
{
}

namespace Brarovo.CashServer.Services.Data.Clients
{
}

namespace Brarovo.CashServer.Services.Data.Clients.Coupons
{
}

namespace Brarovo.CashServer.Services.Data.ClosedOrdersFilter
{
}

namespace Brarovo.CashServer.Services.Data.CloudSyncTasks
{
}

namespace Brarovo.CashServer.Services.Data.Commissions
{
}

namespace Brarovo.CashServer.Services.Data.CommodityMarks
{
}

namespace Brarovo.CashServer.Services.Data.CommonEntity
{
}

namespace Brarovo.CashServer.Services.Data.Companies
{
}

namespace Brarovo.CashServer.Services.Data.Complaints
{
}

namespace Brarovo.CashServer.Services.Data.Complications
{
}

namespace Brarovo.CashServer.Services.Data.Complications.Fias
{
}

namespace Brarovo.CashServer.Services.Data.CompoundItems
{
}

namespace Brarovo.CashServer.Services.Data.Compounds
{
}

namespace Brarovo.CashServer.Services.Data.Compression
{
}

namespace Brarovo.CashServer.Services.Data.ConfigurationData.OrderTypes
{
}

namespace Brarovo.CashServer.Services.Data.ConfigurationData.PaymentTypes
{
}

namespace Brarovo.CashServer.Services.Data.ConnectionDial
{
}

namespace Brarovo.CashServer.Services.Data.Contexts
{
}

namespace Brarovo.CashServer.Services.Data.Cooking
{
}

namespace Brarovo.CashServer.Services.Data.CorPayments
{
}

namespace Brarovo.CashServer.Services.Data.Coursing
{
}

namespace Brarovo.CashServer.Services.Data.CustomerCrm
{
}

namespace Brarovo.CashServer.Services.Data.CustomersInfo
{
}

namespace Brarovo.CashServer.Services.Data.DatabaseUpgrade
{
}

namespace Brarovo.CashServer.Services.Data.Deliveries.DeliveryEditing
{
}

namespace Brarovo.CashServer.Services.Data.Deliveries.Statuses
{
}

namespace Brarovo.CashServer.Services.Data.Device.RCD
{
}

namespace Brarovo.CashServer.Services.Data.Dictionaries.Entities
{
}

namespace Brarovo.CashServer.Services.Data.DiscountAndServiceCharge
{
}

namespace Brarovo.CashServer.Services.Data.Discounts.Policies
{
}

namespace Brarovo.CashServer.Services.Data.Discounts.ReplacementCompatibility
{
}

namespace Brarovo.CashServer.Services.Data.DiscountsAndCoupons
{
}

namespace Brarovo.CashServer.Services.Data.DiscountsAndRestrictions.DinamicDiscounts
{
}

namespace Brarovo.CashServer.Services.Data.DiscountsAndRestrictions.Modifiers
{
}

namespace Brarovo.CashServer.Services.Data.DiscountsAndSurcharges
{
}

namespace Brarovo.CashServer.Services.Data.Disount
{
}

namespace Brarovo.CashServer.Services.Data.Dissectors
{
}

namespace Brarovo.CashServer.Services.Data.DocumentSettingsData
{
}

namespace Brarovo.CashServer.Services.Data.Documents.DocumentsCirculations
{
}

namespace Brarovo.CashServer.Services.Data.DocumentsHistory
{
}

namespace Brarovo.CashServer.Services.Data.Dto
{
}

namespace Brarovo.CashServer.Services.Data.EInvoices
{
}

namespace Brarovo.CashServer.Services.Data.EatCard
{
}

namespace Brarovo.CashServer.Services.Data.Employees
{
}

namespace Brarovo.CashServer.Services.Data.Entities
{
}

namespace Brarovo.CashServer.Services.Data.Entities.Custom
{
}

namespace Brarovo.CashServer.Services.Data.Entities.Logging
{
}

namespace Brarovo.CashServer.Services.Data.Enumerations
{
}

namespace Brarovo.CashServer.Services.Data.EventTransactions
{
}

namespace Brarovo.CashServer.Services.Data.Events
{
}

namespace Brarovo.CashServer.Services.Data.Export
{
}

namespace Brarovo.CashServer.Services.Data.ExpressionEvaluation
{
}

namespace Brarovo.CashServer.Services.Data.ExternalItems
{
}

namespace Brarovo.CashServer.Services.Data.ExternalPayment.HumoCard
{
}

namespace Brarovo.CashServer.Services.Data.Facade.PrepayReturn
{
}

namespace Brarovo.CashServer.Services.Data.FastCoursesCooking
{
}

namespace Brarovo.CashServer.Services.Data.FiscalMarkCodeChecking
{
}

namespace Brarovo.CashServer.Services.Data.FiscalPrinting
{
}

namespace Brarovo.CashServer.Services.Data.FiscalServices
{
}

namespace Brarovo.CashServer.Services.Data.Fiscalization
{
}

namespace Brarovo.CashServer.Services.Data.Fiscalization.Taxes
{
}

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages.ClosingTask
{
}

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages.InitMessages
{
}

namespace Brarovo.CashServer.Services.Data.FrontEvents
{
}

namespace Brarovo.CashServer.Services.Data.Frontol
{
}

namespace Brarovo.CashServer.Services.Data.Frontol.PrintFiscal
{
}

namespace Brarovo.CashServer.Services.Data.Frontol.PrintFiscal.Base
{
}

namespace Brarovo.CashServer.Services.Data.Game
{
}

namespace Brarovo.CashServer.Services.Data.GeoLocation
{
}

namespace Brarovo.CashServer.Services.Data.GiftCertificates
{
}

namespace Brarovo.CashServer.Services.Data.GuestOperationsExtention
{
}

namespace Brarovo.CashServer.Services.Data.HallLayout
{
}

namespace Brarovo.CashServer.Services.Data.Halls
{
}

namespace Brarovo.CashServer.Services.Data.Hardware.CashRegisters
{
}

namespace Brarovo.CashServer.Services.Data.Help
{
}

namespace Brarovo.CashServer.Services.Data.Histories
{
}

namespace Brarovo.CashServer.Services.Data.History
{
}

namespace Brarovo.CashServer.Services.Data.HumanReadableUpdatePriceLists
{
}

namespace Brarovo.CashServer.Services.Data.IDocuments
{
}

namespace Brarovo.CashServer.Services.Data.IPhone_History
{
}

namespace Brarovo.CashServer.Services.Data.ImmediateQueue
{
}

namespace Brarovo.CashServer.Services.Data.ImmediateQueue.AcquiringPos
{
}

namespace Brarovo.CashServer.Services.Data.InfoObjects
{
}

namespace Brarovo.CashServer.Services.Data.InitializationData
{
}

namespace Brarovo.CashServer.Services.Data.Interactors
{
}

namespace Brarovo.CashServer.Services.Data.InternetOrders
{
}

namespace Brarovo.CashServer.Services.Data.ItemsModification
{
}

namespace Brarovo.CashServer.Services.Data.Jobs
{
}

namespace Brarovo.CashServer.Services.Data.KLID8
{
}

namespace Brarovo.CashServer.Services.Data.KeyboardInput
{
}

namespace Brarovo.CashServer.Services.Data.KitchenPrinters
{
}

namespace Brarovo.CashServer.Services.Data.Kitchens
{
}

namespace Brarovo.CashServer.Services.Data.LegalEntities
{
}

namespace Brarovo.CashServer.Services.Data.LegalEntity
{
}

namespace Brarovo.CashServer.Services.Data.License
{
}

namespace Brarovo.CashServer.Services.Data.LockInfo.Implementation
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.Entities
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.Files
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.PayComplete
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.Preauth
{
}

namespace Brarovo.CashServer.Services.Data.LongRunningOperations.RecipeOperations
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramCustom
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramCustom.Requests
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Cards.UseBonuses
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Purchase
{
}

namespace Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Purchase.WriteOff
{
}

namespace Brarovo.CashServer.Services.Data.LoyaltySystem
{
}

namespace Brarovo.CashServer.Services.Data.LuckyTickets
{
}

namespace Brarovo.CashServer.Services.Data.Management
{
}

namespace Brarovo.CashServer.Services.Data.Markdowns
{
}

namespace Brarovo.CashServer.Services.Data.Marketing
{
}

namespace Brarovo.CashServer.Services.Data.MarketingCampaign
{
}

namespace Brarovo.CashServer.Services.Data.MarketingSources
{
}

namespace Brarovo.CashServer.Services.Data.MarkingOfGoods
{
}

namespace Brarovo.CashServer.Services.Data.Menu
{
}

namespace Brarovo.CashServer.Services.Data.Menu.ExternalMenu
{
}

namespace Brarovo.CashServer.Services.Data.MenuCategories
{
}

namespace Brarovo.CashServer.Services.Data.MenuExchange
{
}

namespace Brarovo.CashServer.Services.Data.MenuLabelPrinting
{
}

namespace Brarovo.CashServer.Services.Data.MenuLog
{
}

namespace Brarovo.CashServer.Services.Data.Menus
{
}

namespace Brarovo.CashServer.Services.Data.Migrations
{
}

namespace Brarovo.CashServer.Services.Data.MoneyData
{
}

namespace Brarovo.CashServer.Services.Data.Moves
{
}

namespace Brarovo.CashServer.Services.Data.Nomenclature
{
}

namespace Brarovo.CashServer.Services.Data.Notifications
{
}

namespace Brarovo.CashServer.Services.Data.Notifications.Reserves
{
}

namespace Brarovo.CashServer.Services.Data.Observers
{
}

namespace Brarovo.CashServer.Services.Data.OrderApps
{
}

namespace Brarovo.CashServer.Services.Data.OrderChanges
{
}

namespace Brarovo.CashServer.Services.Data.OrderCombos
{
}

namespace Brarovo.CashServer.Services.Data.OrderCoursingItems
{
}

namespace Brarovo.CashServer.Services.Data.OrderCoursingItems.Preorders
{
}

namespace Brarovo.CashServer.Services.Data.OrderDelayedDeletion
{
}

namespace Brarovo.CashServer.Services.Data.OrderExtentions
{
}

namespace Brarovo.CashServer.Services.Data.OrderHistories
{
}

namespace Brarovo.CashServer.Services.Data.OrderItemExtentions
{
}

namespace Brarovo.CashServer.Services.Data.OrderPlaces
{
}

namespace Brarovo.CashServer.Services.Data.OrderProcessing
{
}

namespace Brarovo.CashServer.Services.Data.OrderRegistration
{
}

namespace Brarovo.CashServer.Services.Data.OrderSessions
{
}

namespace Brarovo.CashServer.Services.Data.OrderSettlement
{
}

namespace Brarovo.CashServer.Services.Data.OrderStates
{
}

namespace Brarovo.CashServer.Services.Data.OrderTags
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Additions.ExcludedItemCategories
{
}

namespace Brarovo.CashServer.Services.Data.Orders.BaseOrderContexts
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Bills
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Bills.Interfaces
{
}

namespace Brarovo.CashServer.Services.Data.Orders.BraratroCardRelated
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Builders
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Builders.Wrappers
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Calculation.PriceCalculation
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Calories
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Changes
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Changes.PriceModificationType
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Compression
{
}

namespace Brarovo.CashServer.Services.Data.Orders.DiscountSettings
{
}

namespace Brarovo.CashServer.Services.Data.Orders.ElectronicPayments
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Enums
{
}

namespace Brarovo.CashServer.Services.Data.Orders.External
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Info
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Logging
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Menu
{
}

namespace Brarovo.CashServer.Services.Data.Orders.OrderItemCookingOptions
{
}

namespace Brarovo.CashServer.Services.Data.Orders.PackagesPrintInfo
{
}

namespace Brarovo.CashServer.Services.Data.Orders.PayParams
{
}

namespace Brarovo.CashServer.Services.Data.Orders.PostPayment
{
}

namespace Brarovo.CashServer.Services.Data.Orders.PrepayProcessingState
{
}

namespace Brarovo.CashServer.Services.Data.Orders.ProcessingStates
{
}

namespace Brarovo.CashServer.Services.Data.Orders.ProductItems
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Promotions
{
}

namespace Brarovo.CashServer.Services.Data.Orders.References
{
}

namespace Brarovo.CashServer.Services.Data.Orders.SalesEntry
{
}

namespace Brarovo.CashServer.Services.Data.Orders.SplitOrders
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Statistics
{
}

namespace Brarovo.CashServer.Services.Data.Orders.SurchargeSettings
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Tags
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Users
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Wrappers
{
}

namespace Brarovo.CashServer.Services.Data.Organizations
{
}

namespace Brarovo.CashServer.Services.Data.PastOrders
{
}

namespace Brarovo.CashServer.Services.Data.PayModeApply
{
}

namespace Brarovo.CashServer.Services.Data.PayStation.PayComplete
{
}

namespace Brarovo.CashServer.Services.Data.PaymentCategories
{
}

namespace Brarovo.CashServer.Services.Data.PaymentExternalData
{
}

namespace Brarovo.CashServer.Services.Data.PaymentItemData
{
}

namespace Brarovo.CashServer.Services.Data.PaymentItemTypes
{
}

namespace Brarovo.CashServer.Services.Data.PaymentTypes
{
}

namespace Brarovo.CashServer.Services.Data.Payments
{
}

namespace Brarovo.CashServer.Services.Data.Payments.ExternalCard
{
}

namespace Brarovo.CashServer.Services.Data.Payments.Interface
{
}

namespace Brarovo.CashServer.Services.Data.Permissions
{
}

namespace Brarovo.CashServer.Services.Data.Personnel
{
}

namespace Brarovo.CashServer.Services.Data.Pictures
{
}

namespace Brarovo.CashServer.Services.Data.PluginButtons
{
}

namespace Brarovo.CashServer.Services.Data.PluginOrder.Statuses
{
}

namespace Brarovo.CashServer.Services.Data.PreliminaryOrders
{
}

namespace Brarovo.CashServer.Services.Data.PriceList.Obsolete
{
}

namespace Brarovo.CashServer.Services.Data.PriceList.Products
{
}

namespace Brarovo.CashServer.Services.Data.PrintChequeTemplate
{
}

namespace Brarovo.CashServer.Services.Data.PrintTemplates
{
}

namespace Brarovo.CashServer.Services.Data.PrintWriting.Codes
{
}

namespace Brarovo.CashServer.Services.Data.Printing
{
}

namespace Brarovo.CashServer.Services.Data.PrintingContexts
{
}

namespace Brarovo.CashServer.Services.Data.PrintingDocuments
{
}

namespace Brarovo.CashServer.Services.Data.Processing
{
}

namespace Brarovo.CashServer.Services.Data.ProcessingOrders
{
}

namespace Brarovo.CashServer.Services.Data.ProcessingOrders.Details
{
}

namespace Brarovo.CashServer.Services.Data.Processors
{
}

namespace Brarovo.CashServer.Services.Data.ProductAttachments
{
}

namespace Brarovo.CashServer.Services.Data.ProductGroups
{
}

namespace Brarovo.CashServer.Services.Data.ProductTunning
{
}

namespace Brarovo.CashServer.Services.Data.QRCode
{
}

namespace Brarovo.CashServer.Services.Data.QueryResult
{
}

namespace Brarovo.CashServer.Services.Data.QueueDisplay
{
}

namespace Brarovo.CashServer.Services.Data.QuickOrders
{
}

namespace Brarovo.CashServer.Services.Data.QuickPayment
{
}

namespace Brarovo.CashServer.Services.Data.QuickPayments
{
}

namespace Brarovo.CashServer.Services.Data.Receipts
{
}

namespace Brarovo.CashServer.Services.Data.Recipies
{
}

namespace Brarovo.CashServer.Services.Data.Reminder
{
}

namespace Brarovo.CashServer.Services.Data.RephToFop
{
}

namespace Brarovo.CashServer.Services.Data.Replication
{
}

namespace Brarovo.CashServer.Services.Data.ReportDecomposition.SalesRegister
{
}

namespace Brarovo.CashServer.Services.Data.ReportSettings.Interfaces
{
}

namespace Brarovo.CashServer.Services.Data.Reporting
{
}

namespace Brarovo.CashServer.Services.Data.Requests
{
}

namespace Brarovo.CashServer.Services.Data.Reservation
{
}

namespace Brarovo.CashServer.Services.Data.Reserves
{
}

namespace Brarovo.CashServer.Services.Data.RestaurantCharacteristics
{
}

namespace Brarovo.CashServer.Services.Data.Restrictions
{
}

namespace Brarovo.CashServer.Services.Data.Results
{
}

namespace Brarovo.CashServer.Services.Data.RetailSchema
{
}

namespace Brarovo.CashServer.Services.Data.Rfms
{
}

namespace Brarovo.CashServer.Services.Data.RmsServers
{
}

namespace Brarovo.CashServer.Services.Data.RoomService
{
}

namespace Brarovo.CashServer.Services.Data.RootOperation
{
}

namespace Brarovo.CashServer.Services.Data.RoundHistory
{
}

namespace Brarovo.CashServer.Services.Data.Rules
{
}

namespace Brarovo.CashServer.Services.Data.SalesProfiles
{
}

namespace Brarovo.CashServer.Services.Data.SalesProfiles.Restrictions
{
}

namespace Brarovo.CashServer.Services.Data.ServerHalls
{
}

namespace Brarovo.CashServer.Services.Data.Servers
{
}

namespace Brarovo.CashServer.Services.Data.Servers.External
{
}

namespace Brarovo.CashServer.Services.Data.ServiceChequeSchemes.Models
{
}

namespace Brarovo.CashServer.Services.Data.Services
{
}

namespace Brarovo.CashServer.Services.Data.StatusBar
{
}

namespace Brarovo.CashServer.Services.Data.StatusResults.Online
{
}

namespace Brarovo.CashServer.Services.Data.Statuses
{
}

namespace Brarovo.CashServer.Services.Data.Stop
{
}

namespace Brarovo.CashServer.Services.Data.StopListSources
{
}

namespace Brarovo.CashServer.Services.Data.Streams
{
}

namespace Brarovo.CashServer.Services.Data.Streets
{
}

namespace Brarovo.CashServer.Services.Data.SupplierPayments
{
}

namespace Brarovo.CashServer.Services.Data.Suppliers
{
}

namespace Brarovo.CashServer.Services.Data.SyncOutQueue
{
}

namespace Brarovo.CashServer.Services.Data.Synchronization
{
}

namespace Brarovo.CashServer.Services.Data.TableLayout
{
}

namespace Brarovo.CashServer.Services.Data.Tax
{
}

namespace Brarovo.CashServer.Services.Data.Taxes
{
}

namespace Brarovo.CashServer.Services.Data.Tenders
{
}

namespace Brarovo.CashServer.Services.Data.Tillz
{
}

namespace Brarovo.CashServer.Services.Data.TimeManagement
{
}

namespace Brarovo.CashServer.Services.Data.Times
{
}

namespace Brarovo.CashServer.Services.Data.Uec
{
}

namespace Brarovo.CashServer.Services.Data.Ui.Operations
{
}

namespace Brarovo.CashServer.Services.Data.Units
{
}

namespace Brarovo.CashServer.Services.Data.UserStores
{
}

namespace Brarovo.CashServer.Services.Data.Username
{
}

namespace Brarovo.CashServer.Services.Data.Users
{
}

namespace Brarovo.CashServer.Services.Data.Versioning
{
}

namespace Brarovo.CashServer.Services.Data.Vip
{
}

namespace Brarovo.CashServer.Services.Data.VipProvisioning
{
}

namespace Brarovo.CashServer.Services.Data.Visitors
{
}

namespace Brarovo.CashServer.Services.Data.Vouchers
{
}

namespace Brarovo.CashServer.Services.Data.Waiters
{
}

namespace Brarovo.CashServer.Services.Data.Warehouse
{
}

namespace Brarovo.CashServer.Services.Data.Washing
{
}

namespace Brarovo.CashServer.Services.Data.Writers
{
}

namespace Brarovo.CashServer.Services.Data.braratroCard51
{
}

namespace Brarovo.CashServer.Services.DataConverters
{
}

namespace Brarovo.CashServer.Services.DataMappers
{
}

namespace Brarovo.CashServer.Services.DataOperations
{
}

namespace Brarovo.CashServer.Services.DataRecovery
{
}

namespace Brarovo.CashServer.Services.DataTransfer
{
}

namespace Brarovo.CashServer.Services.DataUploading
{
}

namespace Brarovo.CashServer.Services.DataValidation
{
}

namespace Brarovo.CashServer.Services.DatabaseUpgrade
{
}

namespace Brarovo.CashServer.Services.DbLayers
{
}

namespace Brarovo.CashServer.Services.DbMigrations
{
}

namespace Brarovo.CashServer.Services.DebugService
{
}

namespace Brarovo.CashServer.Services.DepartmentCards.Processors
{
}

namespace Brarovo.CashServer.Services.DependencyInjection
{
}

namespace Brarovo.CashServer.Services.Desktop
{
}

namespace Brarovo.CashServer.Services.DeviceServices
{
}

namespace Brarovo.CashServer.Services.Disposers
{
}

namespace Brarovo.CashServer.Services.Documentation
{
}

namespace Brarovo.CashServer.Services.Documentation.OrderDelete
{
}

namespace Brarovo.CashServer.Services.Documentation.OrderSale
{
}

namespace Brarovo.CashServer.Services.Documentation.ReturnProduct
{
}

namespace Brarovo.CashServer.Services.Documentation.Storning
{
}

namespace Brarovo.CashServer.Services.DomainServices.Fiscalization
{
}

namespace Brarovo.CashServer.Services.DomainServices.Fiscalization.Legacy
{
}

namespace Brarovo.CashServer.Services.Drawer
{
}

namespace Brarovo.CashServer.Services.Dto
{
}

namespace Brarovo.CashServer.Services.Dto.Images
{
}

namespace Brarovo.CashServer.Services.Dto.Orders
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.BraratroCardRelated
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.Calories
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.Deliveries
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.Info
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.PrepayProcessingState
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.SalesEntry
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.SalesEntry.Items
{
}

namespace Brarovo.CashServer.Services.Dto.Orders.SalesEntry.Payments
{
}

namespace Brarovo.CashServer.Services.Dto.Organizations
{
}

namespace Brarovo.CashServer.Services.Dto.ProcessingOrders.Details
{
}

namespace Brarovo.CashServer.Services.Dto.ProcessingOrders.Filters
{
}

namespace Brarovo.CashServer.Services.Dto.Recipies
{
}

namespace Brarovo.CashServer.Services.Dto.Schemes.Orders.SalesEntry
{
}

namespace Brarovo.CashServer.Services.Economy
{
}

namespace Brarovo.CashServer.Services.Ecr
{
}

namespace Brarovo.CashServer.Services.EntityAuditing
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.AggregatorCommissionTransactions
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Applications
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.BaseEntities
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Cancellation
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.CashEntity
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.CashRegister
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Cashiers
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Common
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Coursing
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.CrossPlatform
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Deliveries
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.DeliveryRestriction
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Devices
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Discounts
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Documents
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.ExternalMenu
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Loyalty
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Menu
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.MenuEntities
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Moves
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.OrderBillInfos
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.OrderItems
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Orders
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Orders.Commands
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Orders.Customers
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Orders.SalesEntry
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Payents
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.PreOrder
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Preorder
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Product
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Products
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Promotions
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Repository
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Requests
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Reservations
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Reserves
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Restaurant
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Servers.Banquets
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Suppliers
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.TimePayService
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.TransactionOrderHelpers.Recalculation
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Users
{
}

namespace Brarovo.CashServer.Services.EntityFilters
{
}

namespace Brarovo.CashServer.Services.EntityFilters.SubFilters
{
}

namespace Brarovo.CashServer.Services.EntityHelpers
{
}

namespace Brarovo.CashServer.Services.EntityHelpers.Dao
{
}

namespace Brarovo.CashServer.Services.EntityLog
{
}

namespace Brarovo.CashServer.Services.Enums
{
}

namespace Brarovo.CashServer.Services.Enums.Orders
{
}

namespace Brarovo.CashServer.Services.EventDispatch
{
}

namespace Brarovo.CashServer.Services.EventsJournal.Data
{
}

namespace Brarovo.CashServer.Services.ExceptionInterfaces
{
}

namespace Brarovo.CashServer.Services.Exceptions.Communication.Emarks
{
}

namespace Brarovo.CashServer.Services.Exceptions.Discounts
{
}

namespace Brarovo.CashServer.Services.Exceptions.Emarks
{
}

namespace Brarovo.CashServer.Services.Exceptions.Fiscalization
{
}

namespace Brarovo.CashServer.Services.Exceptions.NotFound
{
}

namespace Brarovo.CashServer.Services.ExchangeService
{
}

namespace Brarovo.CashServer.Services.Extensions.BalancingOperations
{
}

namespace Brarovo.CashServer.Services.Extensions.BankPay
{
}

namespace Brarovo.CashServer.Services.Extensions.CashPaymentExtensions
{
}

namespace Brarovo.CashServer.Services.Extensions.Collections
{
}

namespace Brarovo.CashServer.Services.Extensions.Commodity
{
}

namespace Brarovo.CashServer.Services.Extensions.DeliveryOrdersCollections
{
}

namespace Brarovo.CashServer.Services.Extensions.DiscountExtensions
{
}

namespace Brarovo.CashServer.Services.Extensions.Entities
{
}

namespace Brarovo.CashServer.Services.Extensions.ExecutionResults
{
}

namespace Brarovo.CashServer.Services.Extensions.Localization
{
}

namespace Brarovo.CashServer.Services.Extensions.MinimumPriceAndCharge2Mvc
{
}

namespace Brarovo.CashServer.Services.Extensions.OfflineCash
{
}

namespace Brarovo.CashServer.Services.Extensions.Orders
{
}

namespace Brarovo.CashServer.Services.Extensions.Orders.Items
{
}

namespace Brarovo.CashServer.Services.Extensions.Printing
{
}

namespace Brarovo.CashServer.Services.Extensions.Ranges
{
}

namespace Brarovo.CashServer.Services.Extensions.Strings
{
}

namespace Brarovo.CashServer.Services.Extensions.Taxation
{
}

namespace Brarovo.CashServer.Services.ExternalCalls
{
}

namespace Brarovo.CashServer.Services.ExternalMapper.ExternalDataProviders
{
}

namespace Brarovo.CashServer.Services.ExternalMapper.ExternalService
{
}

namespace Brarovo.CashServer.Services.ExternalMapper.ExternalServiceApi
{
}

namespace Brarovo.CashServer.Services.ExternalModifiers
{
}

namespace Brarovo.CashServer.Services.ExternalOrders
{
}

namespace Brarovo.CashServer.Services.ExternalServices
{
}

namespace Brarovo.CashServer.Services.ExternalThird
{
}

namespace Brarovo.CashServer.Services.Facades
{
}

namespace Brarovo.CashServer.Services.FastOperations
{
}

namespace Brarovo.CashServer.Services.FastOperations.Queries.GetRecentItems
{
}

namespace Brarovo.CashServer.Services.FastOperations.Queries.SearchItems
{
}

namespace Brarovo.CashServer.Services.FastPayment
{
}

namespace Brarovo.CashServer.Services.FilterExpressions
{
}

namespace Brarovo.CashServer.Services.Finance
{
}

namespace Brarovo.CashServer.Services.Finance.Writeoffs
{
}

namespace Brarovo.CashServer.Services.FiscalDevice
{
}

namespace Brarovo.CashServer.Services.FiscalDocument
{
}

namespace Brarovo.CashServer.Services.Fiscalization
{
}

namespace Brarovo.CashServer.Services.Fiscalization.DataContracts
{
}

namespace Brarovo.CashServer.Services.FrontInterop
{
}

namespace Brarovo.CashServer.Services.FrontSettings
{
}

namespace Brarovo.CashServer.Services.Getters
{
}

namespace Brarovo.CashServer.Services.GiftCards
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.CertificateImportEntryDescriptions.Blanks
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Notifications
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Builders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Payments
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.Additionals
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.Builders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.OrderGiftCertificate
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Orders.Utils
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Requests.Orders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Requests.Orders.Builders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Responses.Orders
{
}

namespace Brarovo.CashServer.Services.GiftCertificates.Responses.Orders.Builders
{
}

namespace Brarovo.CashServer.Services.GroupTransferOrders
{
}

namespace Brarovo.CashServer.Services.GuestServiceWidget
{
}

namespace Brarovo.CashServer.Services.Help
{
}

namespace Brarovo.CashServer.Services.Helpers.Access
{
}

namespace Brarovo.CashServer.Services.Helpers.ExtensionHelpers
{
}

namespace Brarovo.CashServer.Services.Helpers.Fiscalisation
{
}

namespace Brarovo.CashServer.Services.Helpers.LoyaltyHelpers
{
}

namespace Brarovo.CashServer.Services.Helpers.Orders
{
}

namespace Brarovo.CashServer.Services.Helpers.RestrictionChecks
{
}

namespace Brarovo.CashServer.Services.Helpers.Votl
{
}

namespace Brarovo.CashServer.Services.Helpers.WeighingMachine
{
}

namespace Brarovo.CashServer.Services.History
{
}

namespace Brarovo.CashServer.Services.HoleServices.Orders.OrderRestrictions
{
}

namespace Brarovo.CashServer.Services.Hosting
{
}

namespace Brarovo.CashServer.Services.Http
{
}

namespace Brarovo.CashServer.Services.HttpApi.ApiModels.DeliveryService
{
}

namespace Brarovo.CashServer.Services.HumanReadableUpdatePriceLists
{
}

namespace Brarovo.CashServer.Services.IDataExchange
{
}

namespace Brarovo.CashServer.Services.IServices
{
}

namespace Brarovo.CashServer.Services.IikoCard51.Converters
{
}

namespace Brarovo.CashServer.Services.Infrastructure.Collections
{
}

namespace Brarovo.CashServer.Services.Integration
{
}

namespace Brarovo.CashServer.Services.Integration.DishKeeper
{
}

namespace Brarovo.CashServer.Services.Integration.Localization
{
}

namespace Brarovo.CashServer.Services.Interfaces
{
}

namespace Brarovo.CashServer.Services.Interfaces.MobWaiterSettings
{
}

namespace Brarovo.CashServer.Services.Interfaces.Receipts
{
}

namespace Brarovo.CashServer.Services.InteropObjects
{
}

namespace Brarovo.CashServer.Services.Invoices
{
}

namespace Brarovo.CashServer.Services.Jobs
{
}

namespace Brarovo.CashServer.Services.Json
{
}

namespace Brarovo.CashServer.Services.Launchers
{
}

namespace Brarovo.CashServer.Services.LegacyApi
{
}

namespace Brarovo.CashServer.Services.LocalCustomers
{
}

namespace Brarovo.CashServer.Services.Localization
{
}

namespace Brarovo.CashServer.Services.Logging
{
}

namespace Brarovo.CashServer.Services.Logic
{
}

namespace Brarovo.CashServer.Services.Logic.Checks
{
}

namespace Brarovo.CashServer.Services.Logic.Internal
{
}

namespace Brarovo.CashServer.Services.Logic.Tax
{
}

namespace Brarovo.CashServer.Services.Logics
{
}

namespace Brarovo.CashServer.Services.LongRunningOperations
{
}

namespace Brarovo.CashServer.Services.LongRunningOperations.Builders
{
}

namespace Brarovo.CashServer.Services.LongRunningOperations.Providers
{
}

namespace Brarovo.CashServer.Services.Loyalty
{
}

namespace Brarovo.CashServer.Services.Loyalty.BonusCard.CheckExprimental
{
}

namespace Brarovo.CashServer.Services.Loyalty.Processing
{
}

namespace Brarovo.CashServer.Services.Lst
{
}

namespace Brarovo.CashServer.Services.Mappers
{
}

namespace Brarovo.CashServer.Services.Mappers.BraratroCardRelated
{
}

namespace Brarovo.CashServer.Services.Mappers.OrderRestrictions
{
}

namespace Brarovo.CashServer.Services.Mappers.Orders.Deliveries
{
}

namespace Brarovo.CashServer.Services.Mappers.Orders.Info
{
}

namespace Brarovo.CashServer.Services.Mappers.Orders.SalesEntry
{
}

namespace Brarovo.CashServer.Services.Mappers.Payments
{
}

namespace Brarovo.CashServer.Services.Migrations
{
}

namespace Brarovo.CashServer.Services.Misc
{
}

namespace Brarovo.CashServer.Services.MobileNotifications.Requests
{
}

namespace Brarovo.CashServer.Services.MobileOrderStatus.Model
{
}

namespace Brarovo.CashServer.Services.Models.OrderRestrictions
{
}

namespace Brarovo.CashServer.Services.MoneyBox.PaymentRegistrationInfo
{
}

namespace Brarovo.CashServer.Services.Monitoring
{
}

namespace Brarovo.CashServer.Services.NewLockService
{
}

namespace Brarovo.CashServer.Services.Nomenclature.Front
{
}

namespace Brarovo.CashServer.Services.ObjectServers
{
}

namespace Brarovo.CashServer.Services.OnlineOrdering
{
}

namespace Brarovo.CashServer.Services.OrderCalculation
{
}

namespace Brarovo.CashServer.Services.OrderModification
{
}

namespace Brarovo.CashServer.Services.OrderOperations
{
}

namespace Brarovo.CashServer.Services.OrderPayments
{
}

namespace Brarovo.CashServer.Services.OrderPlacingCore
{
}

namespace Brarovo.CashServer.Services.Outpost
{
}

namespace Brarovo.CashServer.Services.POS.EInvoicing
{
}

namespace Brarovo.CashServer.Services.PayService
{
}

namespace Brarovo.CashServer.Services.PaymentProcessors
{
}

namespace Brarovo.CashServer.Services.PaymentQueues
{
}

namespace Brarovo.CashServer.Services.PaymentSystems.MobileCardPayments
{
}

namespace Brarovo.CashServer.Services.PaymentSystems.MobileCardPayments.Tasks
{
}

namespace Brarovo.CashServer.Services.Persistence
{
}

namespace Brarovo.CashServer.Services.Policies
{
}

namespace Brarovo.CashServer.Services.Pos
{
}

namespace Brarovo.CashServer.Services.PosSales
{
}

namespace Brarovo.CashServer.Services.PreordersWithLoyaltyDiscounts
{
}

namespace Brarovo.CashServer.Services.Prepayments
{
}

namespace Brarovo.CashServer.Services.Presentation
{
}

namespace Brarovo.CashServer.Services.Presentation.Selector
{
}

namespace Brarovo.CashServer.Services.Presentation.Selector.Observable
{
}

namespace Brarovo.CashServer.Services.PriceListFilterServer
{
}

namespace Brarovo.CashServer.Services.PrintOptions
{
}

namespace Brarovo.CashServer.Services.PrintTemplates
{
}

namespace Brarovo.CashServer.Services.PrintingData
{
}

namespace Brarovo.CashServer.Services.PrintingDocuments
{
}

namespace Brarovo.CashServer.Services.ProductTracking
{
}

namespace Brarovo.CashServer.Services.ProductionScheduler.Front
{
}

namespace Brarovo.CashServer.Services.Promozavr
{
}

namespace Brarovo.CashServer.Services.ProviderServices
{
}

namespace Brarovo.CashServer.Services.Providers
{
}

namespace Brarovo.CashServer.Services.Psp
{
}

namespace Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments
{
}

namespace Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.AdditionalModifiers
{
}

namespace Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.TaxDescriptionExtensions
{
}

namespace Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.Types
{
}

namespace Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.Types.Builders
{
}

namespace Brarovo.CashServer.Services.Psp.OrderTypes
{
}

namespace Brarovo.CashServer.Services.Queries
{
}

namespace Brarovo.CashServer.Services.Queries.DeliveryServices
{
}

namespace Brarovo.CashServer.Services.QueryHelpers
{
}

namespace Brarovo.CashServer.Services.QueryHelpers.OrderHistories
{
}

namespace Brarovo.CashServer.Services.QueryHelpers.OrderSearch
{
}

namespace Brarovo.CashServer.Services.RFID
{
}

namespace Brarovo.CashServer.Services.RFID.EventsHandling.Contract
{
}

namespace Brarovo.CashServer.Services.RFID.EventsHandling.FrontEntitiesUploaders
{
}

namespace Brarovo.CashServer.Services.RFID.EventsHandling.ReplicationIssues
{
}

namespace Brarovo.CashServer.Services.RFID.Replication.FrontEntitiesUploaders
{
}

namespace Brarovo.CashServer.Services.RLocks
{
}

namespace Brarovo.CashServer.Services.Ranges
{
}

namespace Brarovo.CashServer.Services.Reactive
{
}

namespace Brarovo.CashServer.Services.RecalculateOrderService
{
}

namespace Brarovo.CashServer.Services.RecalculateOrderService.Impl
{
}

namespace Brarovo.CashServer.Services.Receipts
{
}

namespace Brarovo.CashServer.Services.RemoteControlService
{
}

namespace Brarovo.CashServer.Services.RemoteController
{
}

namespace Brarovo.CashServer.Services.RemoteController.BraraTro
{
}

namespace Brarovo.CashServer.Services.RemoteController.Holders
{
}

namespace Brarovo.CashServer.Services.RemoteController.Interface
{
}

namespace Brarovo.CashServer.Services.RemoteController.Ipc
{
}

namespace Brarovo.CashServer.Services.RemoteController.MessageContract.WriteoffsAndIngredients
{
}

namespace Brarovo.CashServer.Services.RemoteController.Synchronization
{
}

namespace Brarovo.CashServer.Services.Replication
{
}

namespace Brarovo.CashServer.Services.Replication.Entities
{
}

namespace Brarovo.CashServer.Services.Repositories.MutableRepositoriesCreators
{
}

namespace Brarovo.CashServer.Services.Repositories.MutableRepositoriesCreators.Orders
{
}

namespace Brarovo.CashServer.Services.Repositories.Providers.Orders
{
}

namespace Brarovo.CashServer.Services.Responses
{
}

namespace Brarovo.CashServer.Services.Results.Game
{
}

namespace Brarovo.CashServer.Services.Rms.Processors
{
}

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
}

namespace Brarovo.CashServer.Services.RoundDiscounts
{
}

namespace Brarovo.CashServer.Services.Rps.Notifications
{
}

namespace Brarovo.CashServer.Services.Rules
{
}

namespace Brarovo.CashServer.Services.Runtime
{
}

namespace Brarovo.CashServer.Services.SchedulerService
{
}

namespace Brarovo.CashServer.Services.Scheduling
{
}

namespace Brarovo.CashServer.Services.Security
{
}

namespace Brarovo.CashServer.Services.Seriailizable
{
}

namespace Brarovo.CashServer.Services.Serialization
{
}

namespace Brarovo.CashServer.Services.ServerExtensions
{
}

namespace Brarovo.CashServer.Services.ServerFrontEntityDataAccess
{
}

namespace Brarovo.CashServer.Services.ServerOperations.Checks
{
}

namespace Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation
{
}

namespace Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation.Conditions
{
}

namespace Brarovo.CashServer.Services.ServerOperations.NeedsConfirmation.Params
{
}

namespace Brarovo.CashServer.Services.ServerStateMachine
{
}

namespace Brarovo.CashServer.Services.ServersAssignment
{
}

namespace Brarovo.CashServer.Services.ServersAssignment.Clauses
{
}

namespace Brarovo.CashServer.Services.ServersHelp
{
}

namespace Brarovo.CashServer.Services.ServiceInterfaces
{
}

namespace Brarovo.CashServer.Services.ServicesInterfaces
{
}

namespace Brarovo.CashServer.Services.SeviceFees
{
}

namespace Brarovo.CashServer.Services.Shared
{
}

namespace Brarovo.CashServer.Services.ShiftItems
{
}

namespace Brarovo.CashServer.Services.Shifts
{
}

namespace Brarovo.CashServer.Services.SideEffects.Orders
{
}

namespace Brarovo.CashServer.Services.SideEffects.Payments
{
}

namespace Brarovo.CashServer.Services.SiteApi
{
}

namespace Brarovo.CashServer.Services.StopListManagement
{
}

namespace Brarovo.CashServer.Services.StopLists
{
}

namespace Brarovo.CashServer.Services.StorageEntities
{
}

namespace Brarovo.CashServer.Services.Structures
{
}

namespace Brarovo.CashServer.Services.SyncMasterClasses.Lib
{
}

namespace Brarovo.CashServer.Services.Synchronization
{
}

namespace Brarovo.CashServer.Services.SystemConstants
{
}

namespace Brarovo.CashServer.Services.Taxation
{
}

namespace Brarovo.CashServer.Services.Taxation.Nds
{
}

namespace Brarovo.CashServer.Services.Taxes
{
}

namespace Brarovo.CashServer.Services.TelecommunicationsIntegrations
{
}

namespace Brarovo.CashServer.Services.ThreadStarters
{
}

namespace Brarovo.CashServer.Services.TmpCloseAndPrintOrder
{
}

namespace Brarovo.CashServer.Services.TransactionScope
{
}

namespace Brarovo.CashServer.Services.TransactionService.Params
{
}

namespace Brarovo.CashServer.Services.UpdateOnStart
{
}

namespace Brarovo.CashServer.Services.UpdateServer
{
}

namespace Brarovo.CashServer.Services.UpgradeTasks
{
}

namespace Brarovo.CashServer.Services.Utility
{
}

namespace Brarovo.CashServer.Services.Validators.Orders
{
}

namespace Brarovo.CashServer.Services.ViewBuilders.ProcessingOrders.Details
{
}

namespace Brarovo.CashServer.Services.WebMenu
{
}

namespace Brarovo.CashServer.Services.WorkSchedules
{
}

namespace Brarovo.CashServer.Services.WriteOff
{
}

namespace Brarovo.CashServer.Services.XmlSerializers.Reserve
{
}

namespace Brarovo.CashServer.Services.YandexDelivery
{
}
