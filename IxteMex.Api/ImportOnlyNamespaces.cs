// Namespaces of the plug-in API that first-commit files of the library import (using directives)
// but take no type from; declared here so those directives resolve. The contract types of these
// names stand in the per-version contract assemblies (contracts/).

namespace IxteMex.Api.Attributes
{
}

namespace IxteMex.Api.Data.Address
{
}

namespace IxteMex.Api.Data.Cashes
{
}

namespace IxteMex.Api.Data.Common
{
}

namespace IxteMex.Api.Data.Delivery
{
}

namespace IxteMex.Api.Data.Live
{
}

namespace IxteMex.Api.Data.NetworkNode
{
}

namespace IxteMex.Api.Data.Notifications
{
}

namespace IxteMex.Api.Data.Orders
{
}

namespace IxteMex.Api.Data.Payments
{
}

namespace IxteMex.Api.Data.Pbx
{
}

namespace IxteMex.Api.Data.Plugins.UnitRestrictions
{
}

namespace IxteMex.Api.Data.Print
{
}

namespace IxteMex.Api.Data.Produce
{
}

namespace IxteMex.Api.Data.Scales
{
}

namespace IxteMex.Api.Data.Security
{
}

namespace IxteMex.Api.Data.Terminals
{
}

namespace IxteMex.Api.Data.Users
{
}

namespace IxteMex.Api.V7.Device.ChequeTaskProcessor
{
}

namespace IxteMex.Api.V8.ServicesProxy
{
}

// Imported (for no type) by cash server (005) files.

namespace IxteMex.Api.Attributes.JetBrains
{
}

namespace IxteMex.Api.BaseData
{
}

namespace IxteMex.Api.Data.Base
{
}

namespace IxteMex.Api.Data.CashSessions
{
}

namespace IxteMex.Api.Data.Common.Schemes
{
}

namespace IxteMex.Api.Data.Deliveries
{
}

namespace IxteMex.Api.Data.EInvoicing.IntegrationContext
{
}

namespace IxteMex.Api.Data.Fiscal
{
}

namespace IxteMex.Api.Data.Orders.OrderRestrictions
{
}

namespace IxteMex.Api.Data.Organization
{
}

namespace IxteMex.Api.Data.PaymentSystems
{
}

namespace IxteMex.Api.Data.Quik
{
}

namespace IxteMex.Api.Data.Reporting
{
}

namespace IxteMex.Api.Data.Rms
{
}

namespace IxteMex.Api.Data.Transactions
{
}

namespace IxteMex.Api.Data.View
{
}

namespace IxteMex.Api.EntityServices.Discounts
{
}

namespace IxteMex.Api.EntityServices.Orders
{
}

namespace IxteMex.Api.Ffd12.IdentifiersCollecting
{
}

namespace IxteMex.Api.Helpers
{
}

namespace IxteMex.Api.Menu.Reassortment
{
}

namespace IxteMex.Api.Payments
{
}

namespace IxteMex.Api.Printing
{
}

namespace IxteMex.Api.UI
{
}
