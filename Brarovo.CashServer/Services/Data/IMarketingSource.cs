/*
 * Server entity whose only member here is a name.
 */
namespace Brarovo.CashServer.Services.Data {
	public interface IMarketingSource : IServerEntity {
		string Name { get; }
	}
}
