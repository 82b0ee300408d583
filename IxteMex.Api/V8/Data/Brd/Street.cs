extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Улица (для доставки).
	/// </summary>
	[Serializable]
	internal sealed class Street : IxteMex.Api.Data.Entity, IStreet, ISerializable, IStreetStub
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public Street(Guid id) : base(id)
		{
		}

		#region IStreet members

		/// <summary>
		/// Возвращает или задает наименование.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Возвращает или задает признак активности. 
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// Возвращает или задает город.
		/// </summary>
		public ICity City { get; set; }

		/// <summary>
		/// Возвращает или задает идентификатор во внешней системе.
		/// </summary>
		public string ExternalId { get; set; }

		/// <summary>
		/// Возвращает или задает ревизию улицы.
		/// </summary>
		public int Revision { get; set; }
		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Street(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The base Id is already set by the constructor chain before these properties are
			// filled.
			Name = (String)info.GetValue("Name", typeof(String));
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
			// City is stored as a nested object, so the object behind ICity must itself be
			// serializable.
			City = (ICity)info.GetValue("City", typeof(ICity));
			// ExternalId here is a string, unlike the Guid ExternalId on Reserve, so null is a
			// possible stored value.
			ExternalId = (string)info.GetValue("ExternalId", typeof(string));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// Вызывается для заполнения объекта <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта. 
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Each key written here is required by the private constructor, so removing a line
			// breaks reading.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
			info.AddValue("City", City);
			info.AddValue("ExternalId", ExternalId);
			info.AddValue("Revision", Revision);
		}

		#endregion
	}
}
