/*
 * Six values numbered 0 to 5 by declaration order, with no explicit numbers.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public enum ProgramType
	{
		Money,
		Bonus,
		Product,
		Discount,
		AdvertisingCampaign,
		Yandex
	}
}
