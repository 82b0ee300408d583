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
	/// Кассовый чек операции с WeldelixCardTask, WeldelixTask
	/// </summary></y:doc>
	[Brarovo.Framework.Data.DataClass("WeldelixCheque")]
	public class WeldelixCheque : Cheque
	{
		
		/// <y:doc><summary>
		/// Имя операции
		/// </summary></y:doc>
		private System.String operationName;
		
		/// <y:doc><summary>
		/// Номер карты
		/// </summary></y:doc>
		private System.String cardNumber;
		
		/// <y:doc><summary>
		/// Внутреннее имя терминала, с которого проводится операция (ferm_RefUniqueExternalID)
		/// </summary></y:doc>
		private System.String terminalName;
		
		/// <y:doc><summary>
		/// Имя пользователя
		/// </summary></y:doc>
		private System.String userName;
		
		/// <y:doc><summary>
		/// Номер терминала от Пластэка
		/// </summary></y:doc>
		private System.String weldelixTerminal;
		
		/// <y:doc><summary>
		/// Имя пользователя от Пластэка
		/// </summary></y:doc>
		private System.String weldelixLogin;
		
		/// <y:doc><summary>
		/// true, если операция присоединена к сессии
		/// </summary></y:doc>
		private System.Boolean isSessionTask;
		
		/// <y:doc><summary>
		/// Результат операции
		/// </summary></y:doc>
		private Brarovo.Data.WeldelixTaskResult result;
		
		/// <y:doc><summary>
		/// Результат при ошибке операции
		/// </summary></y:doc>
		private Brarovo.Data.AgentErrorResult errorResult;
		
		/// <y:doc><summary>
		/// Установить признак 100% возможности повторного чека при пересчете
		/// </summary></y:doc>
		private System.Nullable<System.Boolean> overrideDoubleCheque;
		
		/// <y:doc><summary>
		/// Количество печатаемых копий чека
		/// </summary></y:doc>
		private System.Int32 printCount;

	    /// <summary>
	    /// Used by the data framework; printCount starts at zero and isSessionTask at false.
	    /// </summary>
	    protected WeldelixCheque()
	    {
	    }

	    /// <summary>
	    /// All fields are stored without checks; result and errorResult can both be null or both be
	    /// set.
	    /// </summary>
	    public WeldelixCheque(System.String operationName, System.String cardNumber, System.String terminalName, System.String userName, System.String weldelixTerminal, System.String weldelixLogin, System.Boolean isSessionTask, Brarovo.Data.WeldelixTaskResult result, Brarovo.Data.AgentErrorResult errorResult, System.Nullable<System.Boolean> overrideDoubleCheque, System.Int32 printCount)
	    {
	        this.operationName = operationName;
	        this.cardNumber = cardNumber;
	        this.terminalName = terminalName;
	        this.userName = userName;
	        this.weldelixTerminal = weldelixTerminal;
	        this.weldelixLogin = weldelixLogin;
	        // Marks whether the operation belongs to a session.
	        this.isSessionTask = isSessionTask;
	        this.result = result;
	        // Error result is kept apart from Result so a failed operation can still produce a
	        // receipt.
	        this.errorResult = errorResult;
	        // Nullable: null means no override, distinct from an explicit false.
	        this.overrideDoubleCheque = overrideDoubleCheque;
	        // A value of zero or less is accepted here.
	        this.printCount = printCount;
	    }
        
	    /// <y:doc><summary>
		/// Имя операции
		/// </summary></y:doc>
		public System.String OperationName
		{
			get
			{
			    return this.operationName;
			}
			set
			{
			    this.operationName = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Номер карты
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
		/// Внутреннее имя терминала, с которого проводится операция (ferm_RefUniqueExternalID)
		/// </summary></y:doc>
		public System.String TerminalName
		{
			get
			{
			    return this.terminalName;
			}
			set
			{
			    this.terminalName = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Имя пользователя
		/// </summary></y:doc>
		public System.String UserName
		{
			get
			{
			    return this.userName;
			}
			set
			{
			    this.userName = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Номер терминала от Пластэка
		/// </summary></y:doc>
		public System.String WeldelixTerminal
		{
			get
			{
			    return this.weldelixTerminal;
			}
			set
			{
			    this.weldelixTerminal = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Имя пользователя от Пластэка
		/// </summary></y:doc>
		public System.String WeldelixLogin
		{
			get
			{
			    return this.weldelixLogin;
			}
			set
			{
			    this.weldelixLogin = value;
			}
		}
        
	    /// <y:doc><summary>
		/// true, если операция присоединена к сессии
		/// </summary></y:doc>
		public System.Boolean IsSessionTask
		{
			get
			{
			    return this.isSessionTask;
			}
			set
			{
			    this.isSessionTask = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Результат операции
		/// </summary></y:doc>
		public Brarovo.Data.WeldelixTaskResult Result
		{
			get
			{
			    return this.result;
			}
			set
			{
			    this.result = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Результат при ошибке операции
		/// </summary></y:doc>
		public Brarovo.Data.AgentErrorResult ErrorResult
		{
			get
			{
			    return this.errorResult;
			}
			set
			{
			    this.errorResult = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Установить признак 100% возможности повторного чека при пересчете
		/// </summary></y:doc>
		public System.Nullable<System.Boolean> OverrideDoubleCheque
		{
			get
			{
			    return this.overrideDoubleCheque;
			}
			set
			{
			    this.overrideDoubleCheque = value;
			}
		}
        
	    /// <y:doc><summary>
		/// Количество печатаемых копий чека
		/// </summary></y:doc>
		public System.Int32 PrintCount
		{
			get
			{
			    return this.printCount;
			}
			set
			{
			    this.printCount = value;
			}
		}
	}
}
