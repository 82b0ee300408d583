// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.Telemetry.Attributes.Crm
{
}

namespace Brarovo.Telemetry.Attributes.Order
{
}

namespace Brarovo.Telemetry.Attributes.UI
{
}

namespace Brarovo.Telemetry.Common
{
}
