using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Тип метрики для метрики показателя
	/// </summary> 
	[DataClass("MetricType")]
    public enum MetricType
    {
		/// <summary>Средний</summary> 
		AVERAGE = 0,
		/// <summary>Оптимальный</summary> 
		TARGET = 1,
		/// <summary>Минимальный</summary> 
		MINIMUM = 2,
		/// <summary>Максимальный</summary> 
		MAXIMUM = 3,
	}
}
