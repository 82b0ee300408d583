// A namespace that first-commit files import (using directive) but take no type from; declared
// here so that directive resolves.

namespace Brarovo.Localization
{
}
