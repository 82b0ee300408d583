/*
 * Wraps a cash-server pay-in/out type for print templates, exposing only its Name, which is read
 * from the wrapped object on each access.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class PayInOutType : RF.IPayInOutType
    {
        [NotNull]
        private readonly IPayInOutType payInOutType;

        /// <summary>
        /// Null is rejected here, so the Name getter can dereference the field without a check.
        /// </summary>
        internal PayInOutType([NotNull] IPayInOutType payInOutType)
        {
            if (payInOutType == null)
                throw new ArgumentNullException(nameof(payInOutType));
            this.payInOutType = payInOutType;
        }

        public string Name { get { return payInOutType.Name; } }
    }
}
