// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve.

namespace Brarovo.Common.Annotations
{
}

namespace Brarovo.Common.Attributes
{
}

namespace Brarovo.Common.CodeAnnotations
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

namespace Brarovo.Common.Enums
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

namespace Brarovo.Common.Ui.BOs
{
}

namespace Brarovo.Common.Ui.MvcFramework.ViewSections
{
}

namespace Brarovo.Common.Ui.MvcFramework.Views
{
}

namespace Brarovo.Common.Util
{
}
