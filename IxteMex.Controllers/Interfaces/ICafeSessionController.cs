/*
 * Declares a disposable cafe session controller that is started through Init.
 */
using System;

namespace IxteMex.Controllers.Interfaces
{
    public interface ICafeSessionController : IDisposable
    {
        void Init();
    }
}
