extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Определяет причину отмены заказа в доставке.
	/// </summary>
	[Serializable]
	internal sealed class DeliveryCancelCause : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public DeliveryCancelCause(Guid id) : base(id)
		{
		}

		#region IDeliveryCancelCause members

		/// <summary>
		/// Возвращает или задает наименование причины.
		/// </summary>
		public String Name { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private DeliveryCancelCause(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The key must match the one written in GetObjectData; GetValue throws
			// SerializationException when a key is missing, so data written without "Name" cannot
			// be read back.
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
			// Checked before any AddValue so that a null argument reports its parameter name
			// instead of failing inside the first write.
			if (info == null)
				throw new ArgumentNullException("info");

			// Id is written even though it lives in the base entity, because the private
			// constructor reads it back to call the base constructor.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}
