using System;

namespace IxteMex.Api.V6
{
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
    }
}
