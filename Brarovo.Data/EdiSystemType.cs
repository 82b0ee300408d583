/*
 * Lists the EDI system types, with UNSPECIFIED_EDI_SYSTEM as the last member.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("EdiSystemType")]
    public enum EdiSystemType
    {
        INTERNAL_EDI_SYSTEM,
        KONTUR_EDI_SYSTEM,
        EXTERNAL_EDI_SYSTEM,
        UNSPECIFIED_EDI_SYSTEM,
    }
}
