/*
 * Editable phone entry with number, comment and main flag, convertible to Phone.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IPhoneModel
	{
		string Number { get; set; }

		string Comment { get; set; }

		bool IsMain { get; set; }

		Phone ToPhone();
	}
}
