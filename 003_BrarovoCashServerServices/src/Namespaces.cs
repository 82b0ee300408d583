// Namespaces that first-commit files import (using directives) but take no type from yet.
// They are declared here so those directives resolve.

namespace Brarovo.CashServer.Services.Data.BraratroCard51.DeliveryOrders
{
}

namespace Brarovo.CashServer.Services.Data.Caches
{
}

namespace Brarovo.CashServer.Services.Data.Cash
{
}

namespace Brarovo.CashServer.Services.Data.CommonEntity
{
}

namespace Brarovo.CashServer.Services.Data.Contexts
{
}

namespace Brarovo.CashServer.Services.Data.Dto
{
}

namespace Brarovo.CashServer.Services.Data.Events
{
}

namespace Brarovo.CashServer.Services.Data.Marketing
{
}

namespace Brarovo.CashServer.Services.Data.Menu
{
}

namespace Brarovo.CashServer.Services.Data.PastOrders
{
}

namespace Brarovo.CashServer.Services.Data.Payments
{
}

namespace Brarovo.CashServer.Services.Data.PreliminaryOrders
{
}

namespace Brarovo.CashServer.Services.Data.PrintTemplates
{
}

namespace Brarovo.CashServer.Services.Data.Printing
{
}

namespace Brarovo.CashServer.Services.Data.ReportDecomposition.SalesRegister
{
}

namespace Brarovo.CashServer.Services.Data.ReportSettings.Interfaces
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.CashRegister
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Common
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Deliveries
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

namespace Brarovo.CashServer.Services.EntityBuilders.Orders
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Product
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Reserves
{
}

namespace Brarovo.CashServer.Services.EntityBuilders.Restaurant
{
}

namespace Brarovo.CashServer.Services.EventsJournal.Data
{
}

namespace Brarovo.CashServer.Services.Extensions.Localization
{
}

namespace Brarovo.CashServer.Services.HttpApi.ApiModels.DeliveryService
{
}

namespace Brarovo.CashServer.Services.Localization
{
}

namespace Brarovo.CashServer.Services.Misc
{
}

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
}

namespace Brarovo.CashServer.Services.Serialization
{
}

namespace Brarovo.CashServer.Services.XmlSerializers.Reserve
{
}

namespace Brarovo.CashServer.Services.YandexDelivery
{
}
