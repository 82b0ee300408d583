using Brarovo.CashServer.Services.EntityBuilders.Restaurant;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Text label placed on a section schema.
	/// </summary>
	public interface IRestaurantSectionMark : IRestaurantSectionResizableObject
	{
		string Text { get; }
		/// <summary>
		/// Null means transparent color
		/// </summary>
		RgbColor? Color { get; }
		/// <summary>
		/// Шрифт метки
		/// </summary>
		Brarovo.Common.XmlFont Font{ get; }
	}
}
