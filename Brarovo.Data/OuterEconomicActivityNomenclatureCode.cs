using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// A root entity for a trade-activity code with marking options. IsSystem has no setter; only
	/// the six-argument constructor can set it.
	/// </summary>
	[RootEntity]
	[DataClass("OuterEconomicActivityNomenclatureCode")]
	public class OuterEconomicActivityNomenclatureCode : LocalizableNamePersistedEntity
	{
		bool isSystem;

		public bool IsSystem
		{
			get { return isSystem; }
		}

		string outerEanCode;

		public string OuterEanCode
		{
			get
			{
				return outerEanCode;
			}

			set
			{
				outerEanCode = value;
			}
		}

		private bool isMarked;

		public bool IsMarked
		{
			get
			{
				return isMarked;
			}

			set
			{
				isMarked = value;
			}
		}

		bool allowSkipMarkScan;

		public bool AllowSkipMarkScan
		{
			get
			{
				return allowSkipMarkScan;
			}

			set
			{
				allowSkipMarkScan = value;
			}
		}

		/// <summary>
		/// Флаг снижения строгости проверок при обработке строк чека с данным кодом
		/// 
		/// Подробнее см. в описании класса MarkingProcessingContextFactory
		/// </summary>
		[HasDefaultValue]
		private bool permissiveMode;

		public bool PermissiveMode
		{
			get
			{
				return permissiveMode;
			}

			set
			{
				permissiveMode = value;
			}
		}

		/// <summary>
		/// Флаг разрешения учета данного кода по экземплярам
		/// 
		/// Код должен учитываться по штукам/литрам
		/// </summary>
		[HasDefaultValue]
		private bool byInstanceAccounting;

		public bool ByInstanceAccounting
		{
			get
			{
				return byInstanceAccounting;
			}

			set
			{
				byInstanceAccounting = value;
			}
		}

		Guid? franchiseUniqueId;
		/// <summary>
		/// Уникальный ID данных об основной организации, продукта данного код деятельности.
		/// Используется для избежания дублей эконом. деятельности на франчайзи филиалах.
		/// </summary>
		public Guid? FranchiseUniqueId
		{
			get { return franchiseUniqueId; }
			set { franchiseUniqueId = value; }
		}

		/// <summary>
		/// Т.к. эконом. деятельности синхронизируются с центра, то этот метод оставлен <b>только</b> для
		/// <b>сохранения абсолютной совместимости с устаревшим Java-кодом</b>. При переносе/переоформлении
		/// франчайзи данный уникальный ID перемещается в FranchiseMasterId и определяет отношения
		/// дочерний (франчайзи) - родительский (базовый) филиал.<br/>
		/// Администратор центра разберется с дублированием после синхронизации.
		/// </summary>
		[Obsolete( "Deprecated in Java code" )]
		public Guid? FranchiseOriginalId
		{
			get { return franchiseOriginalId; }
			set { franchiseOriginalId = value; }
		}
		[Obsolete( "Deprecated in Java code" )]
		Guid? franchiseOriginalId;

		/// <summary>
		/// Nothing in this class keeps FranchiseMasterId, FranchiseUniqueId and FranchiseOriginalId
		/// consistent with each other; each is set on its own.
		/// </summary>
		public Guid? FranchiseMasterId
		{
			get { return franchiseMasterId; }
			set { franchiseMasterId = value; }
		}
		Guid? franchiseMasterId;

		protected OuterEconomicActivityNomenclatureCode()
		{
		}

		/// <summary>
		/// PermissiveMode, ByInstanceAccounting and the franchise ids are not parameters here; set
		/// them through their properties.
		/// </summary>
		public OuterEconomicActivityNomenclatureCode( Guid id, LocalizableValue name, bool isSystem, string outerEanCode, bool isMarked, bool allowSkipMarkScan )
			: base( id, name )
		{
			this.isSystem = isSystem;
			this.outerEanCode = outerEanCode;
			this.isMarked = isMarked;
			this.allowSkipMarkScan = allowSkipMarkScan;
		}

		/// <summary>
		/// Leaves IsSystem, IsMarked and AllowSkipMarkScan false and OuterEanCode null.
		/// </summary>
		public OuterEconomicActivityNomenclatureCode( Guid id, LocalizableValue name )
			: base( id, name )
		{
		}
	}
}
