using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер телефонии через TAPI; живёт до освобождения фабрики контроллеров.
    /// </summary>
    public interface ITapiController : IDisposable
    {
    }
}
