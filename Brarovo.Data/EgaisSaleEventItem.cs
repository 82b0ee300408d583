namespace Brarovo.Data
{
	/// <summary>
	/// Позиция документа саморегистрации с чеком.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisSaleEventItem")]
	public class EgaisSaleEventItem : Brarovo.Data.BrarovoEvent
	{
	
	
		/// <summary>
		/// Домен обьета EgaisSaleEvent.
		/// 
		/// </summary>
		private System.Guid saleEventId;
	
		/// <summary>
		/// RarId чека саморегистрации, которому принадлежит текущая позиция.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string sourceRarId = "";
	
		/// <summary>
		/// Непросчитанная алкогольная марка.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string egaisMarkCode = "";
	
		
		/// <summary>
		/// Объем товара. По непросчитанной алкогольной марке определяем объем (в мл.).
		/// 
		/// </summary>
		private System.Nullable<int> volume;
	
		
		/// <summary>
		/// Код алкогольной продукции товара.
		/// 
		/// </summary>
		private string egaisAlcCode;
	
		

		/// <summary>
		/// Товар, по штрихкоду из РАР было определено, что текущий товара может иметь непрослеживаемую алкогольную
		/// продукцию с 2 знаком. По коду алкогольной продукции устанавливаем конкретный товар.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Product product;

		/// <summary>
		/// Статус обработки документа.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private EgaisSaleEventStatus status;
	
		
		/// <summary>
		/// Сообщение об ошибке в случае обработки документа со статусом обработки "Ошибка" или "Повторная попытка".
		/// 
		/// </summary>
		private string processingError;
	
		/// <summary>
		/// Является ли позиция удаленной в braratro.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool deleted;
	
		/// <summary>
		/// Цена товара в копейках.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private decimal price;
	
		/// <summary>
		/// Штрихкод товара.
		/// 
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string ean = "";

		/// <summary>
		/// Создает экземпляр класса EgaisSaleEventItem. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisSaleEventItem()
		{
		}
	
		/// <summary>
		/// Full constructor. Assigns the fields directly, so a null product, status, ean,
		/// sourceRarId or egaisMarkCode is not rejected here as it would be by the setters.
		/// egaisAlcCode is never set by any constructor.
		/// </summary>
		public EgaisSaleEventItem(System.Guid id, Brarovo.Data.DepartmentEntity department, System.DateTime date, System.Guid saleEventId, string sourceRarId, string egaisMarkCode, System.Nullable<int> volume, Brarovo.Data.Product product, Brarovo.Data.EgaisSaleEventStatus status, string ean, decimal price)
			: base(id, department, date)
		{
			this.saleEventId = saleEventId;
			this.sourceRarId = sourceRarId;
			this.egaisMarkCode = egaisMarkCode;
			this.volume = volume;
			this.product = product;
			this.status = status;
			this.ean = ean;
			this.price = price;
		}
		
		/// <summary>
		/// Same as the full form without department and volume; volume stays null.
		/// </summary>
		public EgaisSaleEventItem(System.Guid id, System.DateTime date, System.Guid saleEventId, string sourceRarId, string egaisMarkCode, Brarovo.Data.Product product, Brarovo.Data.EgaisSaleEventStatus status, string ean, decimal price)
			: base(id, date)
		{
			this.saleEventId = saleEventId;
			this.sourceRarId = sourceRarId;
			this.egaisMarkCode = egaisMarkCode;
			this.product = product;
			this.status = status;
			this.ean = ean;
			this.price = price;
		}
	
		
		/// <summary>
		/// Plain Guid with no null check; a default instance holds Guid.Empty until this is
		/// assigned.
		/// </summary>
		public System.Guid SaleEventId
		{
			get
			{
				return this.saleEventId;
			}
			
			set
			{
				this.saleEventId = value;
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
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.sourceRarId = value;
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
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.egaisMarkCode = value;
			}
		}
		
		/// <summary>
		/// Null when the volume could not be taken from the mark; the field comment gives the unit
		/// as millilitres.
		/// </summary>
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
		
		/// <summary>
		/// The cast to object makes this a reference null check that ignores any equality operator
		/// overloaded on Product.
		/// </summary>
		public Brarovo.Data.Product Product
		{
			get
			{
				return this.product;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");

				}
				this.product = value;
			}
		}
		
		public Brarovo.Data.EgaisSaleEventStatus Status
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
		
		public string Ean
		{
			get
			{
				return this.ean;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.ean = value;
			}
		}
		
		/// <summary>
		/// Stored as decimal; the field comment says the unit is kopecks, so 150 roubles is 15000,
		/// not 150.00.
		/// </summary>
		public decimal Price
		{
			get
			{
				return this.price;
			}
			
			set
			{
				this.price = value;
			}
		}
	}
}
