namespace Brarovo.Data
{
	/// <summary>
	/// Событие налива
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisPouringEvent")]
	public class EgaisPouringEvent : Brarovo.Data.BrarovoEvent
	{
	
		/// <summary>
		/// Статус документа слива.
		/// </summary>
		private Brarovo.Data.EgaisPouringEventStatus status;
	
	
		/// <summary>
		/// Марка непросчитанной марки
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string mark = "";

		/// <summary>
		/// Id события налива в РАР
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string sourceRarId = "";

		/// <summary>
		/// Создает экземпляр класса EgaisPouringEvent. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisPouringEvent()
		{
		}
	
		/// <summary>
		/// Assigns directly, so null mark or sourceRarId bypass the setter checks; status may be
		/// null.
		/// </summary>
		public EgaisPouringEvent(System.Guid id, Brarovo.Data.DepartmentEntity department, System.DateTime date, string mark, string sourceRarId, Brarovo.Data.EgaisPouringEventStatus status)
			: base(id, department, date)
		{
			this.mark = mark;
			this.sourceRarId = sourceRarId;
			this.status = status;
		}
		
		/// <summary>
		/// Same as the full form but without a department.
		/// </summary>
		public EgaisPouringEvent(System.Guid id, System.DateTime date, string mark, string sourceRarId, Brarovo.Data.EgaisPouringEventStatus status)
			: base(id, date)
		{
			this.mark = mark;
			this.sourceRarId = sourceRarId;
			this.status = status;
		}
	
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
		/// Nullable reference with no guard, unlike Mark and SourceRarId.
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
	}
}
