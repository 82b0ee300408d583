using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер окна редактирования группового модификатора позиции заказа.
    /// </summary>
    public interface IGroupModifierEditorController : IDisposable
    {
    }
}
