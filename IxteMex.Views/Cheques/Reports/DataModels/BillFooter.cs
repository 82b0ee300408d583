/*
 * Holds bill footer text, taken either from the given value or, by default, from the cafe setup in
 * the service configuration.
 */
using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    [Serializable]
    public sealed class BillFooter
    {
        public BillFooter()
            : this(ServiceFactory.Instance.Config.CafeSetup.Instance.BillFooter) { }

        public BillFooter(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
