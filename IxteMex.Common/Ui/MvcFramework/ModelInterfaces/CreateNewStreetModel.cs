/*
 * Mutable input for a new street: its name and the city it belongs to.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class CreateNewStreetModel
	{
		public string Name { get; set; }

		public ICity City { get; set; }
	}
}
