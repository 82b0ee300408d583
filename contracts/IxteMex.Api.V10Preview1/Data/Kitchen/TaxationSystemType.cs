using System;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class TaxationSystemType
    {
    }
}
