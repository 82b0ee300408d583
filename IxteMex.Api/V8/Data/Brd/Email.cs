extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V8.Data.Brd
{
	/// <summary>
	/// Электронная почта.
	/// </summary>
	[Serializable]
	internal sealed class Email : IEmail, ISerializable
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public Email()
		{
		}

		#region IEmail members

		/// <summary>
		/// Возвращает или задает значение почты.
		/// </summary>
		public String Value { get; set; }

		/// <summary>
		/// Возвращает или задает комментарий.
		/// </summary>
		public String Comment { get; set; }

		/// <summary>
		/// Возвращает или задает признак главной.
		/// </summary>
		public Boolean IsMain { get; set; }

		#endregion

		#region ISerializable members

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="info">Информация о сериализации.</param>
		/// <param name="context">Контекст.</param>
		private Email(SerializationInfo info, StreamingContext context)
		{
			// The same key names appear in Phone, but the two types are stored separately, so they
			// cannot clash.
			Value = (string)info.GetValue("Value", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			// A false IsMain is stored as false; the key is always present.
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
			// Checked before writing so that a null info reports its parameter name rather than
			// failing on the first AddValue.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Value", Value);
			info.AddValue("Comment", Comment);
			info.AddValue("IsMain", IsMain);
		}

		#endregion
	}
}
