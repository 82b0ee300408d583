extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// Данные, относящиеся к функционированию системы скидок и бонусов braratroCard.
	/// </summary>
	[Serializable]
	sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="BraratroCard51OrderInfo"/>.
		/// </summary>
		public BraratroCard51OrderInfo()
		{
		}

		/// <summary>
		/// Купон.
		/// </summary>
		public string Coupon { get; set; }

		/// <summary>
		/// Ручные условия.
		/// </summary>
		public List<Guid> AppliedManualConditions { get; internal set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="BraratroCard51OrderInfo"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
		{
			// Both values may be null; they are stored and restored as null, not replaced by empty
			// values.
			Coupon = (string)info.GetValue("Coupon", typeof(string));
			// The list comes back as a new instance, so changes to it after deserialization do not
			// reach the sender's copy.
			AppliedManualConditions = (List<Guid>)info.GetValue("AppliedManualConditions", typeof(List<Guid>));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="BraratroCard51OrderInfo"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info can only come from a direct call.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Coupon", Coupon);
			// The whole list is written as one value; the constructor must read it under this same
			// key and type.
			info.AddValue("AppliedManualConditions", AppliedManualConditions);
		}

		#endregion		
	}
}
