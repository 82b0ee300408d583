// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.Deployment.Exceptions
{
}

namespace Brarovo.Deployment.Shared
{
}
