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
	/// Задача подтверждения транзакции авторизации с идентификатором authId (см. WeldelixAuthTask)
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixConfirmAuthorizationTask")]
	public class WeldelixConfirmAuthorizationTask : WeldelixTask
	{
		
		/// <y:doc><summary>
		/// Карта, по которой проводится подтверждение
		/// </summary></y:doc>
		private System.String cardNumber;
		
		/// <y:doc><summary>
		/// Номер транзакции авторизации
		/// </summary></y:doc>
		private System.Int32 authId;
		
		/// <y:doc><summary>
		/// Сумма чека для начисления бонусов
		/// </summary></y:doc>
		private System.Nullable<decimal> sum;
		
		/// <y:doc><summary>
		/// Сумма чека дополнительных услуг
		/// </summary></y:doc>
		private System.Nullable<decimal> sumAdd;

	    /// <summary>
	    /// RPC-only constructor; authId stays zero and the sums null until set.
	    /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public WeldelixConfirmAuthorizationTask()
		{
		}
		
	    /// <y:doc><summary>
		/// Конструктор, инициализирующий все содержащиеся в данном классе поля переданными значениями
		/// </summary></y:doc>
		public WeldelixConfirmAuthorizationTask(System.Boolean success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, WeldelixTerminalSettings terminalSettings, System.String cardNumber, System.Int32 authId, System.Nullable<decimal> sum, System.Nullable<decimal> sumAdd) : base(success, id, deviceId, terminalSettings)
		{
			// Card number is a string here, while other tasks take a WeldelixCard object.
			this.cardNumber = cardNumber;
			// Must be the number of the authorization transaction being confirmed; zero is stored
			// like any other value.
			this.authId = authId;
			// Sum is the receipt amount used for bonus crediting; SumAdd holds the additional
			// services amount.
			this.sum = sum;
			this.sumAdd = sumAdd;
		}

		
		/// <y:doc><summary>
		/// Карта, по которой проводится подтверждение
		/// </summary></y:doc>
		public System.String CardNumber
		{
			get
			{
			    return this.cardNumber;
			}
			set
			{
			    this.cardNumber = value;
			}
		}
		
		/// <y:doc><summary>
		/// Номер транзакции авторизации
		/// </summary></y:doc>
		public System.Int32 AuthId
		{
			get
			{
			    return this.authId;
			}
			set
			{
			    this.authId = value;
			}
		}
		
		/// <y:doc><summary>
		/// Сумма чека для начисления бонусов
		/// </summary></y:doc>
		public System.Nullable<decimal> Sum
		{
			get
			{
			    return this.sum;
			}
			set
			{
			    this.sum = value;
			}
		}
		
		/// <y:doc><summary>
		/// Сумма чека дополнительных услуг
		/// </summary></y:doc>
		public System.Nullable<decimal> SumAdd
		{
			get
			{
			    return this.sumAdd;
			}
			set
			{
			    this.sumAdd = value;
			}
		}
	}
}
