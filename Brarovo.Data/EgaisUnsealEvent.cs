namespace Brarovo.Data
{
	/// <summary>
	/// Событие списания
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisUnsealEvent")]
	public class EgaisUnsealEvent : Brarovo.Data.BrarovoEvent
	{
	

		/// <summary>
		/// Удален ли в транспорте
		/// </summary>
		private bool deleted;
	
		/// <summary>
		/// Статус обработки документа об отпуске алкогольной продукции
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Brarovo.Data.EgaisUnsealEventStatus status;
	
		/// <summary>
		/// Действие, выполняемое с событием
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Brarovo.Data.EgaisUnsealEventAction action;
	
		/// <summary>
		/// Тип списания
		/// 
		/// </summary>
		private Brarovo.Data.EgaisShopWriteoffType writeoffType;
	
		/// <summary>
		/// RarId события списания
		/// 
		/// </summary>
		private string sourceRarId;
	
		/// <summary>
		/// Товар
		/// 
		/// </summary>
		private Brarovo.Data.Product product;
	
		/// <summary>
		/// Штрихкод, по которому определился товар
		/// 
		/// </summary>
		private string productBarCode;
	
		/// <summary>
		/// Код ЕГАИС, по которому определился товар
		/// 
		/// </summary>
		private string egaisAlcCode;
	
		/// <summary>
		/// Не просчитанная алкогольная марка
		/// </summary>
		private string egaisMarkCode;

		/// <summary>
		/// Литраж непросчитанной марки
		/// 
		/// </summary>
		private System.Nullable<decimal> unpackedAmount;
	
		/// <summary>
		/// Объем просчитанной марки
		/// 
		/// </summary>
		private System.Nullable<int> volume;
	
		/// <summary>
		/// Бармен
		/// 
		/// </summary>
		private Brarovo.Data.User barman;
	
		/// <summary>
		/// Группа, к которой относится товар
		/// 
		/// </summary>
		private Brarovo.Data.Group group;
	
		/// <summary>
		/// Терминал бармена
		/// 
		/// </summary>
		private Brarovo.Data.RestaurantSection restaurantSection;
	
		/// <summary>
		/// Дата первой попытки создания документа
		/// 
		/// </summary>
		private System.Nullable<System.DateTime> dateFirstTry;
	
		/// <summary>
		/// Сообщение об ошибке, если они были при обработке данного документа
		/// 
		/// </summary>
		private string processingError;

		/// <summary>
		/// Домен id документа на списание
		/// 
		/// </summary>
		private System.Nullable<System.Guid> documentId;
	
		/// <summary>
		/// Номер документа на списание
		/// 
		/// </summary>
		private string documentNumber;
	

		/// <summary>
		/// Операция, которую braratroServer выполнил над документом и которую можно отправить в транспорт
		/// 
		/// </summary>
		private Brarovo.Data.OperationInfo modifiedInfo;
	

		/// <summary>
		/// Создает экземпляр класса EgaisUnsealEvent. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisUnsealEvent()
		{
		}
	
		/// <summary>
		/// Full constructor. Fields are assigned directly, so a null status or action is stored
		/// without the setter check. dateFirstTry, processingError, documentId, documentNumber and
		/// modifiedInfo are left null.
		/// </summary>
		public EgaisUnsealEvent(System.Guid id, Brarovo.Data.DepartmentEntity department, System.DateTime date, bool deleted, Brarovo.Data.EgaisUnsealEventStatus status, Brarovo.Data.EgaisUnsealEventAction action, Brarovo.Data.EgaisShopWriteoffType writeoffType, string sourceRarId, Brarovo.Data.Product product, string productBarCode, string egaisAlcCode, string egaisMarkCode, System.Nullable<decimal> unpackedAmount, System.Nullable<int> volume, Brarovo.Data.User barman, Brarovo.Data.Group group, Brarovo.Data.RestaurantSection restaurantSection)
			: base(id, department, date)
		{
			this.deleted = deleted;
			this.status = status;
			this.action = action;
			this.writeoffType = writeoffType;
			this.sourceRarId = sourceRarId;
			this.product = product;
			this.productBarCode = productBarCode;
			this.egaisAlcCode = egaisAlcCode;
			this.egaisMarkCode = egaisMarkCode;
			this.unpackedAmount = unpackedAmount;
			this.volume = volume;
			this.barman = barman;
			this.group = group;
			this.restaurantSection = restaurantSection;
		}
		
		/// <summary>
		/// Minimal constructor carrying only the flags and the two required references; product,
		/// mark, amount, volume and the other details stay null.
		/// </summary>
		public EgaisUnsealEvent(System.Guid id, System.DateTime date, bool deleted, Brarovo.Data.EgaisUnsealEventStatus status, Brarovo.Data.EgaisUnsealEventAction action)
			: base(id, date)
		{
			this.deleted = deleted;
			this.status = status;
			this.action = action;
		}
	
		public bool Deleted
		{
			get
			{
				return this.deleted;
			}
			set
			{
				this.deleted = value;
			}
		}
		
		/// <summary>
		/// The setter rejects null; code reading Status depends on it being present.
		/// </summary>
		public Brarovo.Data.EgaisUnsealEventStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.status = value;
			}
		}
		
		/// <summary>
		/// Also required; UNSEAL and CANCEL are the only instances the action type can have.
		/// </summary>
		public Brarovo.Data.EgaisUnsealEventAction Action
		{
			get
			{
				return this.action;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.action = value;
			}
		}
		
		public Brarovo.Data.EgaisShopWriteoffType WriteoffType
		{
			get
			{
				return this.writeoffType;
			}
			set
			{
				this.writeoffType = value;
			}
		}
		
		public string SourceRarId
		{
			get
			{
				return this.sourceRarId;
			}
			set
			{
				this.sourceRarId = value;
			}
		}
		
		public Brarovo.Data.Product Product
		{
			get
			{
				return this.product;
			}
			set
			{
				this.product = value;
			}
		}
		
		public string ProductBarCode
		{
			get
			{
				return this.productBarCode;
			}
			set
			{
				this.productBarCode = value;
			}
		}
		
		public string EgaisAlcCode
		{
			get
			{
				return this.egaisAlcCode;
			}
			set
			{
				this.egaisAlcCode = value;
			}
		}
		
		public string EgaisMarkCode
		{
			get
			{
				return this.egaisMarkCode;
			}
			set
			{
				this.egaisMarkCode = value;
			}
		}
		
		/// <summary>
		/// Decimal amount for an unscanned mark, kept apart from the integer Volume of a scanned
		/// mark. Either may be null.
		/// </summary>
		public System.Nullable<decimal> UnpackedAmount
		{
			get
			{
				return this.unpackedAmount;
			}
			set
			{
				this.unpackedAmount = value;
			}
		}
		
		public System.Nullable<int> Volume
		{
			get
			{
				return this.volume;
			}
			set
			{
				this.volume = value;
			}
		}
		
		public Brarovo.Data.User Barman
		{
			get
			{
				return this.barman;
			}
			set
			{
				this.barman = value;
			}
		}
		
		public Brarovo.Data.Group Group
		{
			get
			{
				return this.group;
			}
			set
			{
				this.group = value;
			}
		}
		
		public Brarovo.Data.RestaurantSection RestaurantSection
		{
			get
			{
				return this.restaurantSection;
			}
			set
			{
				this.restaurantSection = value;
			}
		}
		
		public System.Nullable<System.DateTime> DateFirstTry
		{
			get
			{
				return this.dateFirstTry;
			}
			set
			{
				this.dateFirstTry = value;
			}
		}
		
		public string ProcessingError
		{
			get
			{
				return this.processingError;
			}
			set
			{
				this.processingError = value;
			}
		}
		
		public System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return this.documentId;
			}
			set
			{
				this.documentId = value;
			}
		}
		
		public string DocumentNumber
		{
			get
			{
				return this.documentNumber;
			}
			set
			{
				this.documentNumber = value;
			}
		}
		
		/// <summary>
		/// Null until an operation has been recorded; no constructor sets it.
		/// </summary>
		public Brarovo.Data.OperationInfo ModifiedInfo
		{
			get
			{
				return this.modifiedInfo;
			}
			set
			{
				this.modifiedInfo = value;
			}
		}
	}
}
