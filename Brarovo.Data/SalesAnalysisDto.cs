using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Результат расчета ABC-анализа.
	/// </summary>
	[DataClass("SalesAnalysisDto")]
	public class SalesAnalysisDto
	{
		/// <summary>
		/// Nullable, so a record may carry no product, as in a combined record.
		/// </summary>
		private Guid? productId;
		/// <summary>
		/// Keyed first by factor, then by date interval; both levels must be created before values
		/// are written, since the constructors leave this null.
		/// </summary>
		private Dictionary<AnalysisFactorType, Dictionary<DateInterval, decimal>> values;

		protected SalesAnalysisDto()
		{
		}

		/// <summary>
		/// Only the product id is set; Values stays null until assigned.
		/// </summary>
		public SalesAnalysisDto(Guid? productId)
		{
			this.productId = productId;
		}

		/// <summary>
		/// Идентификатор блюда, соответствующего записи
		/// </summary>
		public Guid? ProductId
		{
			get { return productId; }
			set { productId = value; }
		}

		/// <summary>
		/// Значения
		/// первоначально должны содержать только ключи в таком виде: 
		/// <br/> глобальный интервал -> фактор -> 0
		/// где фактор - метод агрегации значения внутри интервала
		/// <br/> интервал XYZ -> фактор -> 0
		/// где XYZ - ABC-классификация: A, B, C, X, Y или Z
		/// </summary>
		public Dictionary<AnalysisFactorType, Dictionary<DateInterval, decimal>> Values
		{
			get { return values; }
			set { values = value; }
		}
	}
}
