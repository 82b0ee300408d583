namespace Brarovo.Data
{
	/// <summary>
	/// Базовый класс для связей между документами и сообщениями ЕГАИС.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisDocumentLink")]
	public abstract class EgaisDocumentLink : Brarovo.Framework.Data.Entity
	{
	
		/// <summary>
		/// Тип документа braratro, с которым связано сообщение ЕГАИС.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private Brarovo.Data.DocumentType internalDocumentType;
	
		/// <summary>
		/// Домен id документа braratro, с которым связано сообщение ЕГАИС.
		/// <para />
		/// Для накладных ЕГАИС первоначально был задуман этот атрибут: либо Nullable.<c>value</c>.
		/// GetValueOrDefault() содержит id документа braratro, либо Nullable не содержит значения, если такого документа
		/// в braratro нет. В настоящий момент хранится только id документа braratro.
		/// </summary>
		private System.Guid internalDocumentId;
	
		/// <summary>
		/// Номер документа braratro, с которым связано сообщение ЕГАИС.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string internalDocumentNumber = "";
	
		/// <summary>
		/// Дата документа braratro, с которым связано сообщение ЕГАИС.
		/// </summary>
		private System.DateTime internalDocumentDate;
	

		/// <summary>
		/// Создает экземпляр класса EgaisDocumentLink. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is protected, it is advisable not to call it in C# code,
		/// because it is intended for deserialization purposes only.
		/// </summary>
		protected EgaisDocumentLink()
		{
		}
	
		/// <summary>
		/// No null checks in the constructor; the NotNull checks exist only in the setters.
		/// </summary>
		protected EgaisDocumentLink(System.Guid id, Brarovo.Data.DocumentType internalDocumentType, System.Guid internalDocumentId, string internalDocumentNumber, System.DateTime internalDocumentDate)
			: base(id)
		{
			this.internalDocumentType = internalDocumentType;
			// A plain Guid, not nullable. A missing internal document can only show up as
			// Guid.Empty, even though the field comment speaks of Nullable.
			this.internalDocumentId = internalDocumentId;
			this.internalDocumentNumber = internalDocumentNumber;
			this.internalDocumentDate = internalDocumentDate;
		}
	
		public Brarovo.Data.DocumentType InternalDocumentType
		{
			get
			{
				return this.internalDocumentType;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.internalDocumentType = value;
			}
		}
		
		/// <summary>
		/// Accepts any Guid, including Guid.Empty, without a check.
		/// </summary>
		public System.Guid InternalDocumentId
		{
			get
			{
				return this.internalDocumentId;
			}
			set
			{
				this.internalDocumentId = value;
			}
		}
		
		public string InternalDocumentNumber
		{
			get
			{
				return this.internalDocumentNumber;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.internalDocumentNumber = value;
			}
		}
		
		public System.DateTime InternalDocumentDate
		{
			get
			{
				return this.internalDocumentDate;
			}
			set
			{
				this.internalDocumentDate = value;
			}
		}
	}
}
