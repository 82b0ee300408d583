using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер выбора типа заказа доставки.
    /// </summary>
    public interface IDeliveryOrderTypeChooserController : IDisposable
    {
    }
}
