#nullable enable
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.EntryCard
{
    /// <summary>
    /// Контроллер для приобретения и обработки внутренних событий, связанных с прикрепленной к заказу картой клиента.
    /// </summary>
    internal sealed class CommonCardBoundOrderSearchController : Controller
    {
        public CommonCardBoundOrderSearchController(IInputObservable inputEvents)
        {
            // Both Braratro card modes use the entry card pipeline; all other modes use the generic
            // guest authorization and order search.
            if (Controller.ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.BraratroCard5, EntryCardMode.Rms))
            {
                AddDisposable(Controllers.GetEntryCardGuestAuthorization(inputEvents));
                AddDisposable(Controllers.GetEntryCardBoundOrderSearch());
            }
            else
            {
                AddDisposable(Controllers.GetGuestAuthorization(inputEvents));
                AddDisposable(Controllers.GetCardBoundOrderSearch());
            }
        }
    }
}
