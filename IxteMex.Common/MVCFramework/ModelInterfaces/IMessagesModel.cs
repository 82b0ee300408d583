/*
 * Exposes messages as one read-only observable collection of IMessage.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IMessagesModel
	{
		IReadOnlyObservableCollection<IMessage> Messages { get; }
	}
}
