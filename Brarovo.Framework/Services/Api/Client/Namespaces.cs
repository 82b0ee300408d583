// Namespaces that callers import (`using`) but take no type from yet; each is declared here so
// those directives resolve.
namespace Brarovo.Framework.Services.Api.Client.Channels { }
namespace Brarovo.Framework.Services.Api.Client.Sources { }
namespace Brarovo.Framework.Services.Api.Client.Sources.Common { }
