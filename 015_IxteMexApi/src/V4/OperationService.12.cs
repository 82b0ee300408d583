using System;

namespace IxteMex.Api.V4
{
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
    }
}
