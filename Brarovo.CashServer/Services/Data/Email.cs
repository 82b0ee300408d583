using System;

using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using JetBrains.Annotations;


namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Адрес электропочты
	/// </summary>
	[ValueObject]
	public sealed class Email
	{
		/// <summary>
		/// Value is required and is never null after construction; the text is not checked for
		/// address format. Comment may be null.
		/// </summary>
		private readonly string value;
		private readonly bool isMain;
		private readonly string comment;

		/// <summary>
		/// Сам адрес электропочты
		/// </summary>
		public string Value
		{
			get { return value; }
		}

		/// <summary>
		/// Признак, является ли адрес основным для связи
		/// </summary>
		public bool IsMain
		{
			get { return isMain; }
		}

		/// <summary>
		/// Коментарий
		/// </summary>
		[CanBeNull]
		public string Comment
		{
			get { return comment; }
		}

		public Email(string value, bool isMain, string comment)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			this.value = value;
			this.isMain = isMain;
			this.comment = comment;
		}
	}
}
