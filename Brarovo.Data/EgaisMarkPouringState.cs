namespace Brarovo.Data
{
	/// <summary>
	/// Состояние акцизной марки в отношении событий налива
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisMarkPouringState")]
	public class EgaisMarkPouringState : Brarovo.Framework.Data.CachedEntity
	{
	
		/// <summary>
		/// Идентификатор товара из РАР, полученный по акцизной марке.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string sourceRarId = "";
	
		/// <summary>
		/// Акцизная марка в непросчитанном формате.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string mark = "";
	
		/// <summary>
		/// Статус события состояния акцизной марки в отношении событий налива
		/// </summary>
		private Brarovo.Data.EgaisPouringEventStatus status;
	
		/// <summary>
		/// Дата создания текущего состояния
		/// </summary>
		private System.DateTime dateCreated;
	
		/// <summary>
		/// Дата последнего изменения текущего состояния
		/// </summary>
		private System.DateTime dateLastChanged;

		/// <summary>
		/// Создает экземпляр класса EgaisMarkPouringState. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisMarkPouringState()
		{
		}
	
		/// <summary>
		/// Fields are assigned without null checks, so passing null for sourceRarId or mark here
		/// sidesteps the setter guard. Status has no NotNull mark and may be null.
		/// </summary>
		public EgaisMarkPouringState(System.Guid id, string sourceRarId, string mark, Brarovo.Data.EgaisPouringEventStatus status, System.DateTime dateCreated, System.DateTime dateLastChanged)
			: base(id)
		{
			this.sourceRarId = sourceRarId;
			this.mark = mark;
			this.status = status;
			this.dateCreated = dateCreated;
			this.dateLastChanged = dateLastChanged;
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

		/// <summary>
		/// Stored as the unscanned mark string, matching EgaisPouringEvent.Mark.
		/// </summary>
		public string Mark
		{
			get
			{
				return this.mark;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.mark = value;
			}
		}

		/// <summary>
		/// No null guard here, unlike the other status properties in this model.
		/// </summary>
		public Brarovo.Data.EgaisPouringEventStatus Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}
		
		public System.DateTime DateCreated
		{
			get
			{
				return this.dateCreated;
			}
			set
			{
				this.dateCreated = value;
			}
		}
		
		/// <summary>
		/// Not checked against DateCreated; nothing here keeps it from being the earlier date.
		/// </summary>
		public System.DateTime DateLastChanged
		{
			get
			{
				return this.dateLastChanged;
			}
			set
			{
				this.dateLastChanged = value;
			}
		}
	}
}
