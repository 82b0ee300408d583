/*
 * Callback signature that receives call information when a call's state changes.
 */
namespace Brarovo.CashServer.Services
{
    public delegate void CallStateChangedHandler(CallInfoEventArgs args);
}
