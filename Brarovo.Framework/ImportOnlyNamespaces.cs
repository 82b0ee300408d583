// Namespaces that first-commit files import (using directives) but take no type from; declared
// here so those directives resolve. (Brarovo.Framework.Resources hides
// Brarovo.Framework.Properties.Resources from code inside Brarovo.Framework.* that names it
// "Resources": such code names it in full.)

namespace Brarovo.Framework.AccessNet
{
}

namespace Brarovo.Framework.Async
{
}

namespace Brarovo.Framework.Audit
{
}

namespace Brarovo.Framework.Contract.Data
{
}

namespace Brarovo.Framework.DependencyInjection.Attributes
{
}

namespace Brarovo.Framework.Expressions2
{
}

namespace Brarovo.Framework.FunctionalExtensions
{
}

namespace Brarovo.Framework.Helpers
{
}

namespace Brarovo.Framework.Localization.Exceptions
{
}

namespace Brarovo.Framework.Localization.Resources
{
}

namespace Brarovo.Framework.Logging
{
}

namespace Brarovo.Framework.Notifications
{
}

namespace Brarovo.Framework.Persistence
{
}

namespace Brarovo.Framework.Reactive
{
}

namespace Brarovo.Framework.Remoting
{
}

namespace Brarovo.Framework.Resources
{
}

namespace Brarovo.Framework.ResponseProcessing
{
}

namespace Brarovo.Framework.Security.Licensing
{
}

namespace Brarovo.Framework.Serialization.JsonNet
{
}

namespace Brarovo.Framework.Serialization.XML
{
}

namespace Brarovo.Framework.Serialization.XmlApi
{
}

namespace Brarovo.Framework.ServiceModel
{
}

namespace Brarovo.Framework.Services.PrintServices
{
}

namespace Brarovo.Framework.Services.Remote
{
}

namespace Brarovo.Framework.SoapNet.Caching
{
}

namespace Brarovo.Framework.Telemetry
{
}

namespace Brarovo.Framework.Util
{
}

namespace Brarovo.Framework.WCF
{
}
