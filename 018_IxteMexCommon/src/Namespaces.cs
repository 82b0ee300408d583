// Namespaces of IxteMex.Common that first-commit files import (using directives) but take no type
// from. They are declared here so those directives resolve.

namespace IxteMex.Common.Controls.VirtualPanel
{
}

namespace IxteMex.Common.Legacy
{
}

namespace IxteMex.Common.Syntax
{
}
