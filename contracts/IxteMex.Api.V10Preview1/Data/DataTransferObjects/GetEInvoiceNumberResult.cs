using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class GetEInvoiceNumberResult
    {
    }
}
