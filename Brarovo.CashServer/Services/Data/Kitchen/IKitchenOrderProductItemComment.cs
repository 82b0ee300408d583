/*
 * A comment string paired with its own deleted flag.
 */
namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderProductItemComment
	{
		string Comment { get; }
		bool Deleted { get; }
	}
}
