// Namespaces of the front's common part that first-commit files import (using directives) but
// take no type from; declared here so those directives resolve.

namespace IxteMex.Common.Converters
{
}

namespace IxteMex.Common.Helpers.UI.ViewModels
{
}

namespace IxteMex.Common.ModelHelpers
{
}

namespace IxteMex.Common.MvcFramework.SessionState
{
}

namespace IxteMex.Common.Plugins.API
{
}

namespace IxteMex.Common.Ui.MvcFramework.Services
{
}

namespace IxteMex.Common.Ui.MvcFramework.Services.Localization
{
}

namespace IxteMex.Common.Ui.MvcFramework.Services.Logging
{
}

namespace IxteMex.Common.Ui.MvcFramework.Services.Warning
{
}
