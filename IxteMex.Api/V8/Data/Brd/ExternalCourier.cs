extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Сторонний курьер.
	/// </summary>
	[Serializable]
	internal sealed class ExternalCourier : IxteMexApiV8::IxteMex.Api.Data.Brd.IExternalCourier, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public ExternalCourier()
		{
		}

		#region IExternalCourier members

		/// <summary>
		/// Возвращает или задает наименование.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Возвращает или задает телефон. 
		/// </summary>
		public String Phone { get; set; }

		/// <summary>
		/// Возвращает или задает комментарий курьера. 
		/// </summary>
		public String Comment { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private ExternalCourier(SerializationInfo info, StreamingContext context)
		{
			// All three keys must be present in the stored data; a courier without a phone is
			// stored with a null Phone, not with the key missing.
			Name = (String)info.GetValue("Name", typeof(String));
			Phone = (String)info.GetValue("Phone", typeof(String));
			Comment = (String)info.GetValue("Comment", typeof(String));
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

			// The names here must match those read in the private constructor, because GetValue
			// finds values by key.
			info.AddValue("Name", Name);
			info.AddValue("Phone", Phone);
			info.AddValue("Comment", Comment);
		}

		#endregion
	}
}
