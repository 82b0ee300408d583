extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using BrarovoApiEntity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// Тип удаления.
	/// </summary>
	[Serializable]
	sealed class RemovalType : BrarovoApiEntity, IRemovalType, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="RemovalType"/>.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public RemovalType(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Наименование.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Тип списания продукта.
		/// </summary>
		public WriteoffType WriteoffType { get; set; }

		/// <summary>
		/// Признак необходимости комментария.
		/// </summary>
		public bool CommentRequired { get; set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="RemovalType"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		RemovalType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The Id key is read first, in the base constructor call, because the entity base
			// class takes the id only through its constructor.
			Name = (string)info.GetValue("Name", typeof(string));
			// Each key here must match the name written in GetObjectData exactly; GetValue throws
			// SerializationException when a key is absent.
			WriteoffType = (WriteoffType)info.GetValue("WriteoffType", typeof(WriteoffType));
			CommentRequired = (bool)info.GetValue("CommentRequired", typeof(bool));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="RemovalType"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Formatters always pass a non-null info; the check only guards direct calls.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Id belongs to the base entity but is written here, because this method alone decides
			// what is stored and the deserializing constructor reads it back.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("WriteoffType", WriteoffType);
			info.AddValue("CommentRequired", CommentRequired);
		}

		#endregion
	}
}
