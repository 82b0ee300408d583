// Namespaces of the licensing component (stubs/Brarovo.Licensing) that first-commit files import
// (using directives) but take no type from; declared here so those directives resolve.

namespace Brarovo.Licensing.Client.Attributes.Brarovo.Cashserver
{
}

namespace Brarovo.Licensing.Common.TransferObjects
{
}

namespace Brarovo.Licensing.Core.Planning
{
}
