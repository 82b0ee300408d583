extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Сторонняя курьерская служба.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourierService : IxteMexApiV8::IxteMex.Api.Data.Brd.IExternalCourierService, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public ExternalCourierService()
		{
		}

		#region IExternalCourierService members

		/// <summary>
		/// Возвращает или задает идентификатор.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Возвращает или задает наименование.
		/// </summary>
		public String Name { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private ExternalCourierService(SerializationInfo info, StreamingContext context)
		{
			// Unlike the entity types, Id here is a plain settable property, so it is read like
			// any other field.
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Name = (String)info.GetValue("Name", typeof(String));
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

			// An unset Id is written as an empty Guid and read back the same way.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}
