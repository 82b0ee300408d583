/*
 * Transport settings holding only the server URI as a string.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface ITransportSettings
	{
		string ServerUri { get; }
	}
}
