/*
 * Serializable result pairing the names of cash registers that have open cafe sessions with an
 * attendance-check result; the parameterless constructor gives a null name array and
 * VerifyAttendanceResult.None.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services
{
	[DataContract]
	public sealed class CashRegistersWithOpenCafeSessionsInfo
	{
		[DataMember]
		public readonly string[] CashRegistersNamesWithOpenCafeSessions;

		[DataMember]
		public readonly VerifyAttendanceResult VerifyAttendanceResult;

		public CashRegistersWithOpenCafeSessionsInfo() : this(null, VerifyAttendanceResult.None)
		{
		}

		public CashRegistersWithOpenCafeSessionsInfo(string[] cashRegistersNamesWithOpenCafeSessions, VerifyAttendanceResult verifyAttendanceResult)
		{
			this.CashRegistersNamesWithOpenCafeSessions = cashRegistersNamesWithOpenCafeSessions;
			this.VerifyAttendanceResult = verifyAttendanceResult;
		}
	}
}
