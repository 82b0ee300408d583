/*
 * Defines one stop list row: the product and size, the amount, the names, and who made the change
 * and when, with the time as text.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IStopListItemModel
	{
		string Name { get; }
		
		string LocalizedName { get; }

		decimal Amount { get; }

		IProduct Product { get; }

		string UserName { get; }

		string ChangeTime { get; }

		IProductSize ProductSize { get; }
	}
}
