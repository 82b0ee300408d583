extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Город доставки.
	/// </summary>
	[Serializable]
	internal sealed class City : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Brd.ICity, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public City(Guid id) : base(id)
		{
		}

		#region ICity members

		/// <summary>
		/// Возвращает или задает наименование.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Возвращает или задает признак активности. 
		/// </summary>
		public Boolean IsActive { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private City(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Both keys are required; data written by a City without "IsActive" cannot be read by
			// this constructor.
			Name = (String)info.GetValue("Name", typeof(String));
			// The cast to Boolean needs a stored value that is not null; GetObjectData always
			// writes one because the property is a value type.
			IsActive = (Boolean)info.GetValue("IsActive", typeof(Boolean));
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

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
		}

		#endregion
	}
}
