/*
 * Write-off reasons for EGAIS shop write-offs. EnumMember without a Value makes WCF serialize each
 * member by its name, so renaming a member changes the wire format.
 */
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Egais
{
    [DataContract]
    public enum EgaisShopWriteoffType
    {
        [EnumMember]
        Mixed,

        [EnumMember]
        Shortage,

        [EnumMember]
        Reduction,

        [EnumMember]
        Spoilage,

        [EnumMember]
        Transport,

        [EnumMember]
        Check,

        [EnumMember]
        Seizure,

        [EnumMember]
        Other,

        [EnumMember]
        Sales,

        [EnumMember]
        Production,

        [EnumMember]
        Cooking
    }
}
