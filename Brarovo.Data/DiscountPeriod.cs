using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Настройка периода действия скидки. Задаёт период (то есть интервал даты и времени), 
	/// а также дни недели, дни месяца и месяцы, в которые эта скидка будет действовать.
	/// </summary>
	[RootEntity]
	[DataClass("DiscountPeriod")]
	public class DiscountPeriod : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Идентификатор концепции, разделяемый между компаниями и торговыми точками, образованными ею
		/// </summary>
		public Guid? FranchiseUniqueId
		{
			get { return franchiseUniqueId; }
			set { franchiseUniqueId = value; }
		}

		/// <summary>
		/// Идентификатор главной торговой точки, разделяемый между компаниями и торговыми точками, образованными ею
		/// </summary>
		public Guid? FranchiseMasterId
		{
			get { return franchiseMasterId; }
			set { franchiseMasterId = value; }
		}

		/// <summary>
		/// Отрезки времени, интервалы дат и дни недели, дни, месяцы (и комбинации по "И"), в которые настроенные скидки действую.
		/// </summary>
		public List<PeriodScheduleItem> Periods
		{
			// No setter; callers change the list in place, and the readonly field keeps the same
			// instance for the object's life.
			get { return periods; }
		}


		/// <summary>Конструктор для RPC</summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
		public DiscountPeriod() // DON'T REMOVE or RPC call will work improperly
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		/// <param name="name">Локализуемое имя <see cref="DiscountPeriod"/></param>
		public DiscountPeriod(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}


		/// <summary>
		/// Created at construction and marked NotNullField, so Periods never returns null; an empty
		/// list means no schedule items are set.
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly List<PeriodScheduleItem> periods = new List<PeriodScheduleItem>();
		
		/// <summary>
		/// Both franchise ids are nullable and set only through their properties; no constructor
		/// fills them.
		/// </summary>
		private Guid? franchiseUniqueId;
		
		private Guid? franchiseMasterId;
	}
}
