/*
 * Holds one email entry with its text, comment and main flag, and writes and reads those three
 * values under fixed keys through ISerializable.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// Email
	/// </summary>
	[Serializable]
	internal sealed class Email : IEmail, ISerializable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Email()
		{
		}

		/// <summary>
		/// Значение
		/// </summary>
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// Комментарий
		/// </summary>
		public string Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Является ли основным
		/// </summary>
		public bool IsMain
		{
			get;
			set;
		}

		// десериализационный конструктор
		private Email(SerializationInfo info, StreamingContext context)
		{
			Value = (string)info.GetValue("Value", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			// IsMain is unboxed to bool, so its entry must be present, while Value and Comment may
			// be null.
			IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Value is stored exactly as given, with no format check in this class.
			info.AddValue("Value", Value);
			info.AddValue("Comment", Comment);
			info.AddValue("IsMain", IsMain);
		}
	}
}
