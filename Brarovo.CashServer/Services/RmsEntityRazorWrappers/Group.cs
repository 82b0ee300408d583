/*
 * Adapts a cash-server group to the print-template IGroup interface, reading Id and Name live from
 * the wrapped object and converting its service mode through EnumConverters.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    public sealed class Group : RF.IGroup
    {
        [NotNull]
        private readonly IGroup group;

        internal Group([NotNull] IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));
            this.group = group;
        }

        public Guid Id => group.Id;
        public string Name => group.Name;
        /// <summary>
        /// Converted on every read; this throws for a service mode other than FastFood or
        /// TableService.
        /// </summary>
        public RF.ServiceMode ServiceMode => group.ServiceMode.Convert();
    }
}
