using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
	/// <summary>
	/// Сущность, представляющая произвольный сериализованный объект определенного типа.
	/// </summary>
	[DataClass("DataItemDTO")]
	public class DataItemDTO
	{
		/// <summary>
		/// Идентификатор
		/// </summary>
		private Guid id;
		public Guid Id { get { return this.id; } set { this.id = value; } }

		/// <summary>
		/// Uri для доступа. Может быть пустым.
		/// </summary>
		private string uri;
		public string Uri { get { return this.uri; } set { this.uri = value; } }

		/// <summary>
		/// Блоб с данными
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string data = "";

		/// <summary>
		/// The setter rejects null so the field keeps its NotNull mark; the empty string is the
		/// default.
		/// </summary>
		public string Data
		{
			get { return this.data; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				this.data = value;
			}
		}

		/// <summary>
		/// Данные о создании - только для ответа, игнорируется при сохранении в БД
		/// </summary>
		private OperationInfo createdInfo;
		/// <summary>
		/// Filled only for responses; per the field comment it is ignored when saving.
		/// </summary>
		public OperationInfo CreatedInfo
		{ 
			get { return this.createdInfo; }
			set { this.createdInfo = value; }
		}

		/// <summary>
		/// Данные о последнем изменении - только для ответа, игнорируется при сохранении в БД
		/// </summary>
		private OperationInfo modifiedInfo;
		public OperationInfo ModifiedInfo
		{
			get { return this.modifiedInfo; }
			set { this.modifiedInfo = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected DataItemDTO()
		{}

		public DataItemDTO(Guid id, string data)
		{
			this.id = id;
			// The constructor bypasses the setter, so a null data argument is stored without the
			// ArgumentNullException the property would throw.
			this.data = data;
		}
	}
}
