using System;

namespace IxteMex.Controllers.Interfaces.VoIP
{
    /// <summary>
    /// Контроллер АТС.
    /// </summary>
    public interface IPbxController : IDisposable
    {
        /// <summary>
        /// Звонок на номер; displayText показывается как имя вызываемого.
        /// </summary>
        void CallTo(string number, string displayText);
    }
}
