/*
 * Three-valued attendance verification result, marked for DataContract serialization with every
 * member exposed.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services
{
    [DataContract]
    public enum VerifyAttendanceResult
    {
        [EnumMember]
        None,
        [EnumMember]
        NotVerify,
        [EnumMember]
        Verify
    }
}
