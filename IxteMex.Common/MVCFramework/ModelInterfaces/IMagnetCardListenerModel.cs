/*
 * Exposes a single settable GeneralCard value for a magnetic card listener.
 */
using Brarovo.CashServer.Services;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IMagnetCardListenerModel
	{
		GeneralCard Card { get; set; }
	}
}
