// Namespaces of the localization part that first-commit files import (using directives) but
// take no type from; declared here so those directives resolve.

namespace IxteMex.Localization.ViewableArgumentTypes
{
}
