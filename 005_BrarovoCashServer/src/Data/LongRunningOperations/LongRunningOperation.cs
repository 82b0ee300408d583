/*
 * Holds the state of one long-running operation on a cash register as a root front entity behind
 * ILongRunningOperation. Only the order link is optional; every other member is plain settable
 * state.
 */
using System;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.LongRunningOperations
{
  [FrontRootEntity]
  internal sealed class LongRunningOperation : FrontEntity, ILongRunningOperation
  {
    public Guid? OrderId { get; set; }
    public Guid CashRegisterId { get; set; }
    public OperationType OperationType { get; set; }
    public OperationStatus Status { get; set; }
    public object DefaultVerifierData { get; set; }
    public string CustomData { get; set; }
    public CashRegisterTask Task { get; set; }
    public AgentPostResult Result { get; set; }
  }
}
