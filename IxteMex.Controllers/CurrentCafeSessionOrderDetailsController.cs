/*
 * Declares a controller with no members beyond its Controller base.
 */
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    internal class CurrentCafeSessionOrderDetailsController : Controller
    {
    }
}
