// Namespaces of IxteMex.Common.Ui that first-commit files import (using directives) but take no
// type from. They are declared here so those directives resolve.

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Chaeues
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Dialogs
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Loyalty
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MobileWaiter
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Sberbank
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables
{
}

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tasks
{
}

namespace IxteMex.Common.Ui.StandartComponents.Interfaces.MTree
{
}
