/*
 * Holds XML elements to print before and after a cash register cheque, and optionally the id and
 * number of a past order. Both element lists are created by their initializers, so they exist
 * under every constructor and the constructors only append to them. The past-order values can be
 * set only through a constructor; the constructors that do not take them leave both null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class CashRegisterChequeExtensions
    {
        [UsedImplicitly, PublicAPI]
        public IList<XElement> BeforeCheque { get; } = new List<XElement>();

        [UsedImplicitly, PublicAPI]
        public IList<XElement> AfterCheque { get; } = new List<XElement>();

        [UsedImplicitly, PublicAPI]
        public CashRegisterChequeExtensions() { }

        [UsedImplicitly, PublicAPI]
        public CashRegisterChequeExtensions(IEnumerable<XElement> beforeCheque,  IEnumerable<XElement> afterCheque)
        {
            // Property initializers run before the constructor body, so both lists already exist
            // here and the given elements are appended to them.
            BeforeCheque.AddRange(beforeCheque);
            AfterCheque.AddRange(afterCheque);
        }

        [UsedImplicitly, PublicAPI]
        public CashRegisterChequeExtensions(Guid? pastOrderId, int? pastOrderNumber)
        {
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        [UsedImplicitly, PublicAPI]
        public CashRegisterChequeExtensions(IEnumerable<XElement> beforeCheque, IEnumerable<XElement> afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque.AddRange(beforeCheque);
            AfterCheque.AddRange(afterCheque);
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        public Guid? PastOrderId { get; }

        public int? PastOrderNumber { get; }
    }
}
