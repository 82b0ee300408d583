namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Пищевая ценность.
	/// </summary>
	public interface INutritionComponent : IServerEntity {
		/// <summary>
		/// Display name and order priority of the nutrition component.
		/// </summary>
		string Name { get; }
		int Priority { get; }
	}
}
