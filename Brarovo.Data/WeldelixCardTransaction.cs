using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	/// <y:doc><summary>
	/// Специфическая для платформы "Пластэк" транзакция эквайринга
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCardTransaction")]
	public class WeldelixCardTransaction : CardTransaction
	{
		
		/// <y:doc><summary>
		/// Карта
		/// </summary></y:doc>
		private Brarovo.Data.WeldelixCard weldelixCard;
		
		/// <y:doc><summary>
		/// Время операции в формате "yyyyMMddhhmmss" или пустая строка, если значения неизвестны
		/// </summary></y:doc>
		private System.String weldelixOperationTime;
		
		/// <y:doc><summary>
		/// Номер транзакции на плашафоме Пластэк
		/// </summary></y:doc>
		private System.Nullable<System.Int32> weldelixTransactionId;
		
		/// <y:doc><summary>
		/// Номер терминала, с которого проводится операция (weldelix_terminalid)
		/// </summary></y:doc>
		private System.String terminalId;

        /// <summary>
        /// RPC-only constructor; every field, including the base transaction fields, stays at its
        /// default.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixCardTransaction()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixCardTransaction(System.Guid id, DepartmentEntity department, System.DateTime date, PaymentSystem paymentSystem, CardTransactionType type, System.Nullable<decimal> sum, System.Nullable<bool> executed, System.Nullable<bool> accepted, System.Nullable<bool> verified, System.Nullable<System.Guid> originalTransactionId, Brarovo.Data.WeldelixCard weldelixCard, System.String weldelixOperationTime, System.Nullable<System.Int32> weldelixTransactionId) : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
		{
			// terminalId is not a constructor parameter and stays null until TerminalId is set.
			this.weldelixCard = weldelixCard;
			// Operation time is a string; an empty string means the time is unknown, so check for
			// empty, not only null.
			this.weldelixOperationTime = weldelixOperationTime;
			// Nullable, so a transaction not yet known to the platform has no number instead of
			// zero.
			this.weldelixTransactionId = weldelixTransactionId;
		}

		/// <summary>
		/// Short constructor that sets only id and date; the card, operation time, transaction
		/// number and terminal stay unset.
		/// </summary>
		public WeldelixCardTransaction(System.Guid id, System.DateTime date) : base(id, date)
		{
		}
		
		/// <y:doc><summary>
		/// Карта
		/// </summary></y:doc>
		public Brarovo.Data.WeldelixCard WeldelixCard
		{
			get
			{
			    return this.weldelixCard;
			}
			set
			{
			    this.weldelixCard = value;
			}
		}
		
		/// <y:doc><summary>
		/// Время операции в формате "yyyyMMddhhmmss" или пустая строка, если значения неизвестны
		/// </summary></y:doc>
		public System.String WeldelixOperationTime
		{
			get
			{
			    return this.weldelixOperationTime;
			}
			set
			{
			    this.weldelixOperationTime = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер транзакции на плашафоме Пластэк
		/// </summary></y:doc>
		public System.Nullable<System.Int32> WeldelixTransactionId
		{
			get
			{
			    return this.weldelixTransactionId;
			}
			set
			{
			    this.weldelixTransactionId = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер терминала, с которого проводится операция (weldelix_terminalid)
		/// </summary></y:doc>
		public System.String TerminalId
		{
			get
			{
			    return this.terminalId;
			}
			set
			{
			    this.terminalId = value;
			}
		}
	}
}
