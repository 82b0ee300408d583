// Namespaces of IxteMex.Common that first-commit files import (using directives) but take no type
// from. They are declared here so those directives resolve.

namespace IxteMex.Common.Controls.VirtualPanel
{
}

namespace IxteMex.Common.Diagnostics
{
}

namespace IxteMex.Common.Eco
{
}

namespace IxteMex.Common.Employees
{
}

namespace IxteMex.Common.Legacy
{
}

namespace IxteMex.Common.Logging
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Cells
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Charts
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.OrderDetails
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.POS
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Catalog
{
}

namespace IxteMex.Common.MVCFramework.ModelInterfaces.SaleLevels
{
}

namespace IxteMex.Common.MVCFramework.ViewInterfaces
{
}

namespace IxteMex.Common.Syntax
{
}

namespace IxteMex.Common.Utils.Extensions
{
}
