// Namespaces under Brarovo.CashServer.Services that first-commit files import (using directives)
// but take no type from; declared here so those directives resolve.

namespace Brarovo.CashServer.Services.Data.Cheques
{
}

namespace Brarovo.CashServer.Services.Data.Core
{
}

namespace Brarovo.CashServer.Services.Data.Delivery
{
}

namespace Brarovo.CashServer.Services.Data.OrderHistory
{
}

namespace Brarovo.CashServer.Services.Data.Options
{
}

namespace Brarovo.CashServer.Services.Data.Orders.Magnets
{
}
