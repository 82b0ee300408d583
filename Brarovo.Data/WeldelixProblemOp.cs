/*
 * Plain data holder for one problem operation record: time, card number, transaction ids, a
 * success flag, host date, terminal id, login and error message. Nothing is validated or derived,
 * so every property returns exactly what was last assigned. It can be filled through the
 * nine-argument constructor or property by property after the parameterless one.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixProblemOp")]
	public class WeldelixProblemOp
	{
		/// <summary>
		/// Nullable, so a record may carry no time at all.
		/// </summary>
		private DateTime? time = null;
		public DateTime? Time { 
			get	{ return time; }
			set	{ time = value; }
		}

		private String cardNumber = null;
		public String CardNumber { 
			get	{ return cardNumber; }
			set	{ cardNumber = value; }
		}

		/// <summary>
		/// Both transaction ids are plain Int32 and read 0 when never set; 0 is not distinguished
		/// from an assigned zero.
		/// </summary>
		private Int32 transactionId;
		public Int32 TransactionId { 
			get	{ return transactionId; }
			set	{ transactionId = value; }
		}

		private Boolean success;
		public Boolean Success { 
			get	{ return success; }
			set	{ success = value; }
		}

		private Int32 voidedTransactionId;
		public Int32 VoidedTransactionId { 
			get	{ return voidedTransactionId; }
			set	{ voidedTransactionId = value; }
		}

		/// <summary>
		/// Kept as raw text and never parsed into a date here.
		/// </summary>
		private String hostDate = null;
		public String HostDate { 
			get	{ return hostDate; }
			set	{ hostDate = value; }
		}

		private String weldelixTerminalId = null;
		public String WeldelixTerminalId { 
			get	{ return weldelixTerminalId; }
			set	{ weldelixTerminalId = value; }
		}

		private String login = null;
		public String Login { 
			get	{ return login; }
			set	{ login = value; }
		}

		private String errorMessage = null;
		public String ErrorMessage { 
			get	{ return errorMessage; }
			set	{ errorMessage = value; }
		}

		public WeldelixProblemOp()
		{
		}

		/// <summary>
		/// Copies all nine arguments as given, with no null or range checks.
		/// </summary>
		public WeldelixProblemOp(
			DateTime? time,
			String cardNumber,
			Int32 transactionId,
			Boolean success,
			Int32 voidedTransactionId,
			String hostDate,
			String weldelixTerminalId,
			String login,
			String errorMessage
			)
		{
			this.time = time;
			this.cardNumber = cardNumber;
			this.transactionId = transactionId;
			this.success = success;
			this.voidedTransactionId = voidedTransactionId;
			this.hostDate = hostDate;
			this.weldelixTerminalId = weldelixTerminalId;
			this.login = login;
			this.errorMessage = errorMessage;
		}
	}
}
