extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Телефон.
	/// </summary>
	[Serializable]
	internal sealed class Phone : IPhone, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Phone()
		{
		}

		#region IPhone members

		/// <summary>
		/// Возвращает или задает значение телефона.
		/// </summary>
		public String Value { get; set; }

		/// <summary>
		/// Возвращает или задает признак главного.
		/// </summary>
		public Boolean IsMain { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Phone(SerializationInfo info, StreamingContext context)
		{
			// A null Value is allowed and restored as null.
			Value = (string)info.GetValue("Value", typeof(string));
			// IsMain is a value type, so it is always written and the cast here never meets null.
			IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}

		/// <summary>
		/// Вызывается для заполнения объекта <see cref="SerializationInfo"/> данными, необходимыми для сериализации целевого объекта.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checked first so a null argument reports its parameter name instead of failing
			// inside AddValue.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Value", Value);
			info.AddValue("IsMain", IsMain);
		}

		#endregion
	}
}
