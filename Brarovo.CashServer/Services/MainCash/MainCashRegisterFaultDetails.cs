/*
 * Two serializable fault contracts: one holds an exception type name and its details, the other a
 * remote payment state code and failure text.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.MainCash
{
	[DataContract]
	public sealed class MainCashRegisterFaultDetails
	{
		[DataMember]
		public string ExceptionType { get; set; }

		[DataMember]
		public string FaultDetails { get; set; }
	}

	[DataContract]
	public sealed class RemotePaymentFailure
	{
		[DataMember]
		public int RemotePaymentState { get; set; }
		[DataMember]
		public string FailureDetails { get; set; }
	}
}
