/*
 * A write-off payment item that records a reason, an employee and authorization data, plus an
 * optional ratio and destination store; CanPaySilently returns true for any order.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem {
    public sealed class WriteoffPaymentItem : SimplePaymentItem, IWriteoffPaymentItem {
        private WriteoffPaymentItem() { }

        public WriteoffPaymentItem(Guid id, IPaymentType paymentType, decimal sum, string reason, IUser employee, IAuthData auth)
            : base(id, paymentType, sum, null) {
            Reason = reason;
            Employee = employee;
            Auth = auth;
        }

        public string Reason { get; set; }
        public IUser Employee { get; set; }
        public IAuthData Auth { get; set; }

        public int? Ratio { get; set; }
        public IStore DestinationStore { get; set; }

        public override string GetSpecialPaymentInfo() {
            // The name is looked up by CreditCounteragentId, not taken from the Employee property.
            // An unknown id gives an empty string, and a known one gives " - " followed by the
            // name.
            var employee = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(CreditCounteragentId);
            return employee == null ? string.Empty : " - " + employee.Name;
        }

        public override bool CanPaySilently(IBaseOrder order) {
            return true;
        }
    }
}
