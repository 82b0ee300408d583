// A namespace that first-commit files import (using directive) but take no type from; declared
// here so that directive resolves.

namespace Brarovo.Localization
{
}

namespace Brarovo.Localization.Controls
{
}

namespace Brarovo.Localization.Core
{
}

namespace Brarovo.Localization.Data
{
}

namespace Brarovo.Localization.Dictionaries
{
}

namespace Brarovo.Localization.OrderFlow
{
}

namespace Brarovo.Localization.Printing
{
}

namespace Brarovo.Localization.Resources
{
}

namespace Brarovo.Localization.Services
{
}

namespace Brarovo.Localization.Texts
{
}

namespace Brarovo.Localization.Wpf
{
}

// Imported by 015 V7 Data/Projector.DeliveryOrderAndWorkloads (still out); any type it takes from it shows when it comes in.

namespace Brarovo.Localization.Dictionaries.BaseCurrency
{
}
