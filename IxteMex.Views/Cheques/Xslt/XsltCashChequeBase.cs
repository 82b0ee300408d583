/*
 * Base class for XSLT cash cheques, holding a non-null ICashChequeInfo next to the settings kept
 * by XsltChequeBase. Its nested CashChequeInfo copies session, cash register, cashier and time
 * values either from live cash cheque data or from a past order, so templates read plain values in
 * both cases.
 */
namespace IxteMex.Views.Cheques.Xslt {
    internal abstract class XsltCashChequeBase : XsltChequeBase {
        private readonly IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICashChequeInfo info;

        protected XsltCashChequeBase(
            IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IChequeSettings settings,
            IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICashChequeInfo info)
            : base(settings) {
            // A null info is rejected here, so Info is never null for any derived cheque.
            if (info == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("info");
                throw exc;
            }
            this.info = info;
        }

        public IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICashChequeInfo Info {
            get { return this.info; }
        }

        /// <summary>
        /// Stores copies of the values rather than the source objects, so later changes to the data
        /// or order are not reflected.
        /// </summary>
        protected sealed class CashChequeInfo : IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICashChequeInfo {
            private readonly bool isForReport;
            private readonly int cafeSessionNumber;
            private readonly System.DateTime cafeSessionOpenTime;
            private readonly int cashRegisterNumber;
            private readonly string cashierName;
            private readonly System.DateTime operationTime;

            internal CashChequeInfo(CashChequeData data) {
                if (data == null) {
                    System.ArgumentNullException exc = new System.ArgumentNullException("data");
                    throw exc;
                }
                this.isForReport = data.IsForReport;
                // Session and its CashRegister are read without null checks, so this data must
                // always carry a session with a cash register.
                this.cafeSessionNumber = data.Session.Number;
                this.cafeSessionOpenTime = data.Session.OpenDate;
                this.cashRegisterNumber = data.Session.CashRegister.Number;
                // A missing cashier gives an empty name instead of null, which the past-order
                // constructor does as well.
                this.cashierName = data.Cashier == null ? string.Empty : data.Cashier.Name;
                this.operationTime = data.OperationTime;
            }

            internal CashChequeInfo(Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto order) {
                if (order == null) {
                    System.ArgumentNullException exc = new System.ArgumentNullException("order");
                    throw exc;
                }
                // A past order is never a report cheque, and its close time stands as the
                // operation time.
                this.isForReport = false;
                this.cafeSessionNumber = order.CafeSessionNumber;
                this.cafeSessionOpenTime = order.CafeSessionOpenTime;
                this.cashRegisterNumber = order.CashRegisterNumber;
                this.cashierName = order.Cashier == null ? string.Empty : order.Cashier.Name;
                this.operationTime = order.CloseTime;
            }

            public bool IsForReport {
                get { return this.isForReport; }
            }

            public int CafeSessionNumber {
                get { return this.cafeSessionNumber; }
            }

            public System.DateTime CafeSessionOpenTime {
                get { return this.cafeSessionOpenTime; }
            }

            public int CashRegisterNumber {
                get { return this.cashRegisterNumber; }
            }

            public string CashierName {
                get { return this.cashierName; }
            }

            public System.DateTime OperationTime {
                get { return this.operationTime; }
            }
        }
    }
}
