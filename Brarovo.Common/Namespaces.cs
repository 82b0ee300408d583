// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.Common.Annotations
{
}

namespace Brarovo.Common.Attributes
{
}

namespace Brarovo.Common.Collections
{
}

namespace Brarovo.Common.Dal
{
}

namespace Brarovo.Common.Data.Operations
{
}

namespace Brarovo.Common.Dynamic
{
}

namespace Brarovo.Common.Environment
{
}

namespace Brarovo.Common.Expressions2
{
}

namespace Brarovo.Common.PrintableDocuments
{
}

namespace Brarovo.Common.Rpc
{
}

namespace Brarovo.Common.Scheduler
{
}

namespace Brarovo.Common.ServiceModel.Client
{
}

namespace Brarovo.Common.Util
{
}
