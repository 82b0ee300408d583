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
