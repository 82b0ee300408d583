/*
 * Base for tasks sent to a cash register device, adding cashier details and operation identifiers
 * to the task state. The public constructor passes its arguments on to the base class. Callers
 * fill these fields afterwards through the properties.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("CashRegisterTask")]
  public class CashRegisterTask : AgentTask {
    private string cashierName;

    /// <summary>
    /// Marked Transient, unlike the other cashier fields. It is a Guid rather than a Guid?, so an
    /// unset value is the type's default, not null.
    /// </summary>
    [Transient]
    private Guid cashierId;

    private string cashierTaxpayerId;

    /// <summary>
    /// No range check here: any int is accepted, and a task that never sets it holds 0.
    /// </summary>
    [HasDefaultValue]
    private int operationKind;

    private Guid? operationId;

    protected CashRegisterTask() {
    }

    public CashRegisterTask(bool isSuccess, Guid? id, Guid? deviceId)
      : base(isSuccess, id, deviceId) {
    }

    public string CashierName {
      get {
        return cashierName;
      }
      set {
        cashierName = value;
      }
    }

    public Guid CashierId {
      get {
        return cashierId;
      }
      set {
        cashierId = value;
      }
    }

    public string CashierTaxpayerId {
      get {
        return cashierTaxpayerId;
      }
      set {
        cashierTaxpayerId = value;
      }
    }

    public int OperationKind {
      get {
        return operationKind;
      }
      set {
        operationKind = value;
      }
    }

    public Guid? OperationId {
      get {
        return operationId;
      }
      set {
        operationId = value;
      }
    }
  }
}
