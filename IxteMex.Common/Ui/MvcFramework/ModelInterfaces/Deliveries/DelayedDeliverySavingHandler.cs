/*
 * Callback for delayed delivery saving, given a locked-objects token and a force-save flag.
 */
using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	public delegate void DelayedDeliverySavingHandler(ILockedObjectsToken token, bool forceSave);
}
