/*
 * Contract for closing a popup and passing back a result object.
 */
namespace IxteMex.Controllers.Core.Interfaces
{
    public interface IPopup
    {
        void Close(object result);
    }
}
