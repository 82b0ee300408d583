extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using BrarovoApiEntity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// Гость заказа.
	/// </summary>
	[Serializable]
	sealed class OrderGuestItem : BrarovoApiEntity, IOrderGuestItem, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="OrderGuestItem"/>.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public OrderGuestItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Имя.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Ранг.
		/// </summary>
		public int Rank { get; set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="OrderGuestItem"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		OrderGuestItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Id was already consumed by the base constructor call; the remaining keys must match
			// those written in GetObjectData.
			Name = (string)info.GetValue("Name", typeof(string));
			Rank = (int)info.GetValue("Rank", typeof(int));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="OrderGuestItem"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info can only come from a direct call, never from a formatter.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Adding a field means writing it here and reading it in the constructor under the
			// same key, or deserialization throws on the missing key.
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Rank", Rank);
		}

		#endregion
	}
}
