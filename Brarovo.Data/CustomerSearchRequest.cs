using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Представляет поисковый запрос гостя, заполняемый в режиме ручного поиска.
	/// </summary>
	[DataClass("CustomerSearchRequest")]
	public class CustomerSearchRequest
	{
		/// <summary>
		/// Защищенный конструктор, необходим для Remoting.
		/// </summary>
		protected CustomerSearchRequest()
		{
		}
		
		
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="name">Имя.</param>
		/// <param name="surname">Фамилия.</param>
		/// <param name="id">Идентификатор.</param>
		/// <param name="externalId">Идентификатор во внешней системе.</param>
		/// <param name="phone">Телефон.</param>
		/// <param name="anonymized">Были ли обезличены данные о госте.</param>
		public CustomerSearchRequest(string name,string surname, 
			Guid? id,
			Guid? externalId,
			string phone,
			bool anonymized)
		{
			// Additional phones are not taken by this constructor, so they stay null until set.
			this.name = name;
			this.surname = surname;
			this.id = id;
			this.externalId = externalId;
			this.phone = phone;
			this.anonymized = anonymized;
		}


		/// <summary>
		/// Имя.
		/// </summary>
		private string name;
		
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		
		
		/// <summary>
		/// Фамилия.
		/// </summary>
		private string surname;
		
		public string Surname
		{
			get
			{
				return surname;
			}
			set
			{
				surname = value;
			}
		}
		
		
		/// <summary>
		/// Дополнительные телефоны.
		/// </summary>
		private List<string> additionalPhones;
		
		/// <summary>
		/// The default value is null, not an empty list.
		/// </summary>
		public List<string> AdditionalPhones
		{
			get
			{
				return additionalPhones;
			}
			set
			{
				additionalPhones = value;
			}
		}
		
		/// <summary>
		/// Идентификатор.
		/// </summary>
		private Guid? id;
		
		/// <summary>
		/// Nullable, so that a request can be made without an id.
		/// </summary>
		public Guid? Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		
		
		/// <summary>
		/// Идентификатор во внешней системе.
		/// </summary>
		private Guid? externalId;
		
		public Guid? ExternalId
		{
			get
			{
				return externalId;
			}
			set
			{
				externalId = value;
			}
		}
		
		
		/// <summary>
		/// Телефон.
		/// </summary>
		private string phone;
		
		public string Phone
		{
			get
			{
				return phone;
			}
			set
			{
				phone = value;
			}
		}
		
		
		/// <summary>
		/// Были ли обезличены данные о госте.
		/// </summary>
		private bool anonymized;
		
		/// <summary>
		/// Defaults to false when the parameterless constructor is used.
		/// </summary>
		public bool Anonymized
		{
			get
			{
				return anonymized;
			}
			set
			{
				anonymized = value;
			}
		}
	}
}
