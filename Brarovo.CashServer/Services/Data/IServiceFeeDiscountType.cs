namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Тип скидки-сервисного сбора: the discount type of the rounding and correction items the
	/// discount service adds itself; it creates no discount items of its own.
	/// </summary>
	public interface IServiceFeeDiscountType : IBaseDiscountType
	{
	}
}
