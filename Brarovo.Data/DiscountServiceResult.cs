using System;
using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Результат обработки сервера скидок
	/// </summary>
	[DataClass("DiscountServiceResult")]
	public class DiscountServiceResult
	{
		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="discountTypeId">Уникальный идентификатор типа скидки</param>
		/// <param name="success">Признак об успешном завершении скидки</param>
		/// <param name="message">Сообщение</param>
		public DiscountServiceResult(Guid? discountTypeId, bool success, string message)
		{
			// A null type id is accepted, so a result can hold no discount type; success and
			// message are stored independently.
			this.discountTypeId = discountTypeId;
			this.success = success;
			this.message = message;
		}

        /// <summary>
        /// Конструктор для RPC
        /// </summary>
        protected DiscountServiceResult()
        {
        }
		
		
		/// <summary>
		/// Уникальный идентификатор типа скидки
		/// </summary>
		public Guid? DiscountTypeId
		{
			// Consumers must handle null here even when Success is true.
			get { return discountTypeId; }
			set { discountTypeId = value; }
		}

		/// <summary>
		/// Признак об успешном завершении скидки
		/// </summary>
		public bool Success
		{
			get { return success; }
			set { success = value; }
		}

		/// <summary>
		/// Сообщение
		/// </summary>
		public string Message
		{
			get { return message; }
			set { message = value; }
		}
		
		private Guid? discountTypeId;
		private bool success;
		private string message;
	}
}
