extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;

namespace IxteMex.Api.V6
{
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
    }
}
