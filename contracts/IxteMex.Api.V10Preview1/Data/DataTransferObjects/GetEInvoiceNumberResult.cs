using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// A plug-in's answer to the e-invoice number request: the number, whether it was obtained
    /// and the plug-in's message (the host copies the three into the server's result).
    /// </summary>
    [Serializable]
    public class GetEInvoiceNumberResult
    {
        public GetEInvoiceNumberResult(string eInvoiceNumber, bool succeeded, string message)
        {
            EInvoiceNumber = eInvoiceNumber;
            Succeeded = succeeded;
            Message = message;
        }

        public string EInvoiceNumber { get; }

        public bool Succeeded { get; }

        public string Message { get; }
    }
}
