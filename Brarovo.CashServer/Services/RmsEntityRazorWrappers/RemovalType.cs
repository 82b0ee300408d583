/*
 * Wraps a cash-server removal type for print templates, exposing its Name and its Account, both
 * read from the wrapped object on every access.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class RemovalType : RF.IRemovalType
    {
        [NotNull]
        private readonly IRemovalType removalType;
        [NotNull]
        private readonly WrapContext context;

        public RemovalType([NotNull] IRemovalType removalType, [NotNull] WrapContext context)
        {
            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.removalType = removalType;
            this.context = context;
        }

        public string Name { get { return removalType.Name; } }

        /// <summary>
        /// The account is wrapped through the null-safe context call on each read rather than once
        /// at construction.
        /// </summary>
        public RF.IAccount Account { get { return context.NullSafeWrapOrGetWrapped(removalType.Account); } }
    }
}
