/*
 * An order item comment's text together with a Deleted flag.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface IProductOrderItemComment
	{
		bool Deleted { get; }

		string Comment { get; }
	}
}
