namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Статусы, отображающие срочность приготовления продукта
	/// </summary>
	public enum KitchenProductUrgencyStatus
	{
		/// <summary>
		/// VIP приготовление
		/// </summary>
		Vip,

		/// <summary>
		/// Мягко просроченный
		/// </summary>
		SoftOverdue,

		/// <summary>
		/// Жестко просроченный
		/// </summary>
		HardOverdue
	}
}
