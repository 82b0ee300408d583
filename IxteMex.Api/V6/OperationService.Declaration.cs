extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
    }
}
