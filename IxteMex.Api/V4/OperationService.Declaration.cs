extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
    }
}
