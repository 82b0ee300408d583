using System.ComponentModel;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы со сборочными схемами
	/// </summary>
	internal static class AssemblyChartExtensions
	{
		/// <summary>
		/// Конвертация стратегии расчета наценки на размерный вариант из Back-модели в Api-модель.
		/// </summary>
		internal static ProductSizeAssemblyStrategy ToApiProductSizeAssemblyStrategy(this Brarovo.Data.ProductSizeAssemblyStrategy source)
		{
			// Only SEPARATELY and ON_SUM have an Api counterpart; any other value, including a new
			// Back member, throws InvalidEnumArgumentException rather than mapping silently.
			switch (source)
			{
				case Brarovo.Data.ProductSizeAssemblyStrategy.SEPARATELY:
					return ProductSizeAssemblyStrategy.SEPARATELY;
				case Brarovo.Data.ProductSizeAssemblyStrategy.ON_SUM:
					return ProductSizeAssemblyStrategy.ON_SUM;
				default:
					throw new InvalidEnumArgumentException(nameof(source), (int)source, typeof(Brarovo.Data.ProductSizeAssemblyStrategy));
			}
		}
	}
}
