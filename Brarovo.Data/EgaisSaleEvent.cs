namespace Brarovo.Data
{
	/// <summary>
	/// Документ обработки саморегистрации с чеком, в котором есть товар с 2 знаком непрослеживаемой алкогольной
	/// продукции.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisSaleEvent")]
	public class EgaisSaleEvent : Brarovo.Data.BrarovoEvent
	{
	
		/// <summary>
		/// RarId чека саморегистрации, по которому сформирован документ. При этом поражаются следующие поля
		/// заданного RarId чека:
		///  * isProcessed = true -&gt; проведен,
		///  * doctype = 6 -&gt; чек-заказ,
		///  * mnuId != null -&gt; был отправлен в braratro,
		///  * issaved = 1 -&gt; чек сохранен в braratro.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string sourceRarId = "";
	
		
		/// <summary>
		/// Домен документа, для которого сформирован данный акт.
		/// 
		/// </summary>
		private System.Nullable<System.Guid> documentId;
	
		
		/// <summary>
		/// Номер документа, к которому привязан данный акт.
		/// 
		/// </summary>
		private string documentNumber;
	
		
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
		/// Дата первой попытки отправления документа.
		/// 
		/// </summary>
		private System.Nullable<System.DateTime> dateFirstTry;
	
		
		/// <summary>
		/// Является ли документ удаленным в braratro.
		/// </summary>
		private bool deleted;
	
		
		/// <summary>
		/// Бармен, открывший документ.
		/// 
		/// </summary>
		private Brarovo.Data.User barman;
	
		
		/// <summary>
		/// Касса бармена, открывшего документ.
		/// </summary>
		private string cashRegister;
	
		
		/// <summary>
		/// Номер смены бармена, открмшего документ.
		/// </summary>
		private string shift;
	
		
		/// <summary>
		/// Номер документа.
		/// 
		/// </summary>
		private string number;
	

		/// <summary>
		/// Создает экземпляр класса EgaisSaleEvent. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisSaleEvent()
		{
		}
	
		/// <summary>
		/// Full constructor. The fields are assigned directly, bypassing the property setters, so a
		/// null sourceRarId or status passed here is stored without the ArgumentNullException the
		/// setters would throw.
		/// </summary>
		public EgaisSaleEvent(System.Guid id, Brarovo.Data.DepartmentEntity department, System.DateTime date, string sourceRarId, Brarovo.Data.EgaisSaleEventStatus status, bool deleted, Brarovo.Data.User barman, string cashRegister, string shift, string number)
			: base(id, department, date)
		{
			this.sourceRarId = sourceRarId;
			this.status = status;
			this.deleted = deleted;
			this.barman = barman;
			this.cashRegister = cashRegister;
			this.shift = shift;
			this.number = number;
		}

		/// <summary>
		/// Minimal constructor. Department, barman, register, shift and number stay null and
		/// deleted stays false; documentId, documentNumber, processingError and dateFirstTry are
		/// set by neither constructor.
		/// </summary>
		public EgaisSaleEvent(System.Guid id, System.DateTime date, string sourceRarId, Brarovo.Data.EgaisSaleEventStatus status)
			: base(id, date)
		{
			this.sourceRarId = sourceRarId;
			this.status = status;
		}


		/// <summary>
		/// Never null once set through the property: the setter rejects null, and the field
		/// defaults to an empty string rather than null.
		/// </summary>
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
		/// The setter rejects null so that the processing flags can always be read from Status
		/// without a null check, as long as the object was not built with a null status.
		/// </summary>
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
		
		/// <summary>
		/// Null until a first attempt is recorded; nothing in this class sets it.
		/// </summary>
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
		
		public string CashRegister
		{
			get
			{
				return this.cashRegister;
			}
			
			set
			{
				this.cashRegister = value;
			}
		}
		
		public string Shift
		{
			get
			{
				return this.shift;
			}
			
			set
			{
				this.shift = value;
			}
		}
		
		public string Number
		{
			get
			{
				return this.number;
			}
			
			set
			{
				this.number = value;
			}
		}
	}
}
