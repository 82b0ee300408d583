using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
 	/// <summary>
	/// Результат работы ABC-анализа.
	/// </summary>
	[DataClass("SalesAnalysisReport")]
	public class SalesAnalysisReport
	{
		/// <summary>
		/// Both collections are null until assigned; no constructor or initializer creates them.
		/// </summary>
		private ICollection<SalesAnalysisDto> records;

		private ICollection<DateInterval> xyzIntervals;

		/// <summary>
		/// Записи объединенного анализа: по продуктам, по агрегированным интервалам и по сгруппированным клиентам. 
		/// В случае, если в ограничениях по клиентам указано "суммарно", запись будет одна. 
		/// В случае, если указано "по отдельности", запись будет по каждому клиенту.
		/// </summary>
		public ICollection<SalesAnalysisDto> Records
		{
			get { return records; }
			set { records = value; }
		}
		
		/// <summary>
		/// Intervals the XYZ analysis works over; they appear as the DateInterval keys inside each
		/// record's Values.
		/// </summary>
		public ICollection<DateInterval> XyzIntervals
		{
			get { return xyzIntervals; }
			set { xyzIntervals = value; }
		}
	}
}
