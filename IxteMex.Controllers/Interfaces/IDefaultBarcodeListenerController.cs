/*
 * Disposable controller contract whose one method returns another IDisposable handle.
 */
using System;

namespace IxteMex.Controllers.Interfaces
{
    public interface IDefaultBarcodeListenerController : IDisposable
    {
        IDisposable WithoutBarcodeSlided();
    }
}
