/*
 * Carries what a cash register reported after a task, extending AgentOkDeviceResult with
 * register-specific values. Most values come in pairs: a value field and a have-flag to check
 * before reading it. The flag matters most where the value is a non-nullable int (session, sale
 * and bill numbers) whose default 0 cannot signal absence. Flags and values are set independently,
 * and nothing here keeps them consistent. The large constructor fills most pairs. The sale and
 * bill numbers, the two VAT lists and their flags are set only afterwards, through properties or
 * by adding to the lists.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("CashRegisterResult")]
	public class CashRegisterResult : AgentOkDeviceResult
	{
		/// <summary>
		/// Leaves every field at its default: null strings and sums, false flags, zero numbers, and
		/// the two empty VAT lists.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public CashRegisterResult()
		{
		}
		
		/// <summary>
		/// Forwards the first eight arguments to the base and stores the rest. The order within
		/// pairs varies: rtcDateTime comes after haveRtcDateTime, and nearPaperEnd comes before
		/// haveNearPaperEnd. Check the order when passing arguments by position. saleNumber,
		/// billNumber and both VAT flags and lists are not touched.
		/// </summary>
		public CashRegisterResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId, decimal? cashSum, bool haveCashSum, decimal? totalIncomeSum, bool haveTotalIncomeSum, int session, bool haveSession, string serialNumber, bool haveSerial, string documentNumber, bool haveDocument, string documentSign, bool haveDocumentSign, string fnSerialNumber, bool haveFnSerialNumber, bool haveSaleNumber, bool haveBillNumber, bool haveRtcDateTime, string rtcDateTime, bool nearPaperEnd, bool haveNearPaperEnd) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
		{
			this.cashSum = cashSum;
			this.haveCashSum = haveCashSum;
			this.totalIncomeSum = totalIncomeSum;
			this.haveTotalIncomeSum = haveTotalIncomeSum;
			this.session = session;
			this.haveSession = haveSession;
			this.serialNumber = serialNumber;
			this.haveSerial = haveSerial;
			this.documentNumber = documentNumber;
			this.haveDocument = haveDocument;
			this.documentSign = documentSign;
			this.haveDocumentSign = haveDocumentSign;
			this.fnSerialNumber = fnSerialNumber;
			this.haveFnSerialNumber = haveFnSerialNumber;
			this.haveSaleNumber = haveSaleNumber;
			this.haveBillNumber = haveBillNumber;
			this.haveRtcDateTime = haveRtcDateTime;
			this.rtcDateTime = rtcDateTime;
			this.nearPaperEnd = nearPaperEnd;
			this.haveNearPaperEnd = haveNearPaperEnd;
		}
		
	
		private decimal? cashSum;
		public decimal? CashSum
		{
			get { return cashSum; }
			set { cashSum = value; }
		}
	
		private bool haveCashSum;
		public bool HaveCashSum
		{
			get { return haveCashSum; }
			set { haveCashSum = value; }
		}
	
		private decimal? totalIncomeSum;
		public decimal? TotalIncomeSum
		{
			get { return totalIncomeSum; }
			set { totalIncomeSum = value; }
		}
	
		private bool haveTotalIncomeSum;
		public bool HaveTotalIncomeSum
		{
			get { return haveTotalIncomeSum; }
			set { haveTotalIncomeSum = value; }
		}
	
		/// <summary>
		/// A missing session reads as 0, so HaveSession is the only way to tell that from a real
		/// session 0.
		/// </summary>
		private int session;
		public int Session
		{
			get { return session; }
			set { session = value; }
		}
	
		private bool haveSession;
		public bool HaveSession
		{
			get { return haveSession; }
			set { haveSession = value; }
		}
	
		private string serialNumber;
		public string SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}
	
		private bool haveSerial;
		public bool HaveSerial
		{
			get { return haveSerial; }
			set { haveSerial = value; }
		}
	
		/// <summary>
		/// Kept as a string rather than a number; it pairs with HaveDocument.
		/// </summary>
		private string documentNumber;
		public string DocumentNumber
		{
			get { return documentNumber; }
			set { documentNumber = value; }
		}
	
		private bool haveDocument;
		public bool HaveDocument
		{
			get { return haveDocument; }
			set { haveDocument = value; }
		}
	
		private string documentSign;
		public string DocumentSign
		{
			get { return documentSign; }
			set { documentSign = value; }
		}
	
		private bool haveDocumentSign;
		public bool HaveDocumentSign
		{
			get { return haveDocumentSign; }
			set { haveDocumentSign = value; }
		}
	
		private string fnSerialNumber;
		public string FnSerialNumber
		{
			get { return fnSerialNumber; }
			set { fnSerialNumber = value; }
		}
	
		private bool haveFnSerialNumber;
		public bool HaveFnSerialNumber
		{
			get { return haveFnSerialNumber; }
			set { haveFnSerialNumber = value; }
		}
	
		private bool haveSaleNumber;
		public bool HaveSaleNumber
		{
			get { return haveSaleNumber; }
			set { haveSaleNumber = value; }
		}
	
		/// <summary>
		/// Not a constructor argument: it stays 0 until SaleNumber is set, even when HaveSaleNumber
		/// was passed as true.
		/// </summary>
		[HasDefaultValue]
		private int saleNumber;
		public int SaleNumber
		{
			get { return saleNumber; }
			set { saleNumber = value; }
		}
	
		private bool haveBillNumber;
		public bool HaveBillNumber
		{
			get { return haveBillNumber; }
			set { haveBillNumber = value; }
		}
	
		/// <summary>
		/// Likewise, the constructor passes only HaveBillNumber, so this stays 0 until BillNumber
		/// is assigned.
		/// </summary>
		[HasDefaultValue]
		private int billNumber;
		public int BillNumber
		{
			get { return billNumber; }
			set { billNumber = value; }
		}
	
		private bool haveRtcDateTime;
		public bool HaveRtcDateTime
		{
			get { return haveRtcDateTime; }
			set { haveRtcDateTime = value; }
		}
	
		/// <summary>
		/// Unparsed text; no date format is checked here.
		/// </summary>
		private string rtcDateTime;
		public string RtcDateTime
		{
			get { return rtcDateTime; }
			set { rtcDateTime = value; }
		}
	
		/// <summary>
		/// A false value carries meaning only when HaveNearPaperEnd is true.
		/// </summary>
		private bool nearPaperEnd;
		public bool NearPaperEnd
		{
			get { return nearPaperEnd; }
			set { nearPaperEnd = value; }
		}
	
		private bool haveNearPaperEnd;
		public bool HaveNearPaperEnd
		{
			get { return haveNearPaperEnd; }
			set { haveNearPaperEnd = value; }
		}
	
		/// <summary>
		/// Set only through its property; the constructor leaves it false.
		/// </summary>
		private bool haveChequeVatTotalizers;
		public bool HaveChequeVatTotalizers
		{
			get { return haveChequeVatTotalizers; }
			set { haveChequeVatTotalizers = value; }
		}
	
		/// <summary>
		/// The cheque's VAT totalizers; read only when HaveChequeVatTotalizers is true.
		/// </summary>
		private readonly List<CashRegisterVatData> chequeVatTotalizers = new List<CashRegisterVatData>();
		/// <summary>
		/// Created with the object and readonly, so it is never null; callers add or clear entries
		/// in place.
		/// </summary>
		public List<CashRegisterVatData> ChequeVatTotalizers
		{
			get { return chequeVatTotalizers; }
		}

		/// <summary>
		/// Like the cheque flag, the constructor does not set this.
		/// </summary>
		private bool haveDailyVatTotalizers;
		public bool HaveDailyVatTotalizers
		{
			get { return haveDailyVatTotalizers; }
			set { haveDailyVatTotalizers = value; }
		}

		/// <summary>
		/// The day's VAT totalizers; read only when HaveDailyVatTotalizers is true.
		/// </summary>
		private readonly List<CashRegisterVatData> dailyVatTotalizers = new List<CashRegisterVatData>();
		/// <summary>
		/// Never null and never replaced; fill it in place and set HaveDailyVatTotalizers
		/// alongside.
		/// </summary>
		public List<CashRegisterVatData> DailyVatTotalizers
		{
			get { return dailyVatTotalizers; }
		}
	}
}
