extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Данные сторонней курьерской службы.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourierServiceData : IExternalCourierServiceData, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public ExternalCourierServiceData()
		{
		}

		#region IExternalCourierServiceData members

		/// <summary>
		/// Возвращает или задает сторонную курьерскую службу.
		/// </summary>
		public IExternalCourierService Service { get; set; }

		/// <summary>
		/// Возвращает или задает курьера.
		/// </summary>
		public IExternalCourier Courier { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
		{
			// Both parts are nested objects; a null Service or Courier round-trips as null, and
			// the non-null objects behind them must be serializable.
			Service = (IExternalCourierService)info.GetValue("Service", typeof(IExternalCourierService));
			Courier = (IExternalCourier)info.GetValue("Courier", typeof(IExternalCourier));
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

			// Service and Courier are serialized through their own GetObjectData, so their keys
			// are stored separately from these.
			info.AddValue("Service", Service);
			info.AddValue("Courier", Courier);
		}

		#endregion
	}
}
