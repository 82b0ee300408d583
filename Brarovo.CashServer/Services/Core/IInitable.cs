/*
 * Single-method contract for services that need an explicit Init call.
 */
namespace Brarovo.CashServer.Services.Core
{
	public interface IInitable
	{
		void Init();
	}
}
