// Namespaces that first-commit files import (using directives, or an alias in
// OrderService.34) but take no type from; declared here so those directives resolve.

namespace Brarovo.CrossPlatformUtils.CrossplatformLog
{
}

namespace Brarovo.CrossPlatformUtils.Extensions
{
}
