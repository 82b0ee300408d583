extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// Класс, определяющий параметры удаления позиции.
	/// </summary>
	[Serializable]
	sealed class DeletionMethod : IDeletionMethod, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="DeletionMethod"/>.
		/// </summary>
		public DeletionMethod()
		{
		}

		/// <summary>
		/// Идентификатор.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// Тип удаления.
		/// </summary>
		public IRemovalType RemovalType { get; set; }

		/// <summary>
		/// Комментарий.
		/// </summary>
		public string Comment { get; set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="DeletionMethod"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		DeletionMethod(SerializationInfo info, StreamingContext context)
		{
			// Keys are read by name, so their order here need not follow GetObjectData; only the
			// names and types must match.
			Id = (string)info.GetValue("Id", typeof(string));
			// RemovalType is stored as a nested object, so it is serialized through its own
			// GetObjectData and comes back as a separate instance.
			RemovalType = (IRemovalType)info.GetValue("RemovalType", typeof(IRemovalType));
			Comment = (string)info.GetValue("Comment", typeof(string));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="DeletionMethod"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Formatters always supply info; this guards direct calls only.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("RemovalType", RemovalType);
			// Comment may be null; AddValue stores null and the constructor reads it back as null.
			info.AddValue("Comment", Comment);
		}

		#endregion
	}
}
