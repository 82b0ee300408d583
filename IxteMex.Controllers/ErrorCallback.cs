/*
 * Callback signature for reporting a failure through the exception it receives.
 */
namespace IxteMex.Controllers
{
    public delegate void ErrorCallback(System.Exception ex);
}
