using System;

namespace IxteMex.Api.Data.Cheques
{
    [Serializable]
    public class ReceiptType
    {
    }
}
