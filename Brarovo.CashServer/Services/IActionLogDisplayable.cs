/*
 * Implementers supply their own text form for the action log.
 */
namespace Brarovo.CashServer.Services
{
	public interface IActionLogDisplayable
	{
		string ToActionLogString();
	}
}
