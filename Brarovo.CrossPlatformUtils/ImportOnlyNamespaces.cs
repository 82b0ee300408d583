// Namespaces that first-commit files import (using directives, or an alias in
// OrderService.ExistingOrdersValidation) but take no type from; declared here so those directives resolve.

namespace Brarovo.CrossPlatformUtils.Common
{
}

namespace Brarovo.CrossPlatformUtils.Concurrent
{
}

namespace Brarovo.CrossPlatformUtils.Configuration
{
}

namespace Brarovo.CrossPlatformUtils.CrossplatformLog
{
}

namespace Brarovo.CrossPlatformUtils.Data
{
}

namespace Brarovo.CrossPlatformUtils.Device
{
}

namespace Brarovo.CrossPlatformUtils.Exceptions
{
}

namespace Brarovo.CrossPlatformUtils.Extensions
{
}

namespace Brarovo.CrossPlatformUtils.Extensions.LinqExtensions
{
}

namespace Brarovo.CrossPlatformUtils.HtmlString
{
}

namespace Brarovo.CrossPlatformUtils.IO
{
}

namespace Brarovo.CrossPlatformUtils.Imports
{
}

namespace Brarovo.CrossPlatformUtils.Printers
{
}

namespace Brarovo.CrossPlatformUtils.Retry
{
}

namespace Brarovo.CrossPlatformUtils.SendEmailAsync
{
}

namespace Brarovo.CrossPlatformUtils.System
{
}

namespace Brarovo.CrossPlatformUtils.UsageStatistics
{
}

// Imported by 015 V9Preview7 OperationServiceInternal.7 (still out); any type it takes from them
// shows when it comes in.

namespace Brarovo.CrossPlatformUtils.Printers.Text.WordWrap
{
}
