using System;

namespace IxteMex.Api.Print
{
    public class OperationFaultException<T> : Exception
    {
    }
}
