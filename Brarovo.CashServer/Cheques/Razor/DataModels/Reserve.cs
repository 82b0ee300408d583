/*
 * Converts a service-layer reserve or banquet into the template reserve model, copying its scalar
 * values once. It also resolves related data: the customer is fetched by id from the common entity
 * service, the phone is reformatted to international form, and each reserved table is wrapped
 * together with a section. The linked order is converted through the same ConvertContext, and the
 * reserve registers itself in that context before that conversion runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.Framework.Common.Phone;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <see cref="IReserve"/>
    internal sealed class Reserve : IReserve
    {
        #region init

        /// <see cref="Reserve"/>
        /// <exception cref="ArgumentNullException"><paramref name="reserve"/> or <paramref name="context"/> is <see langword="null"/>.</exception>
        internal Reserve(Services.Data.IReserve reserve, ConvertContext context)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Looked up by CustomerId through ServiceFactory.Instance, so building this model
            // depends on that global service factory being set up.
            var customer = ServiceFactory.Instance.CommonEntities.Get<Services.Data.ICustomerEntity>(reserve.CustomerId);

            // Register runs before the order conversion at the end of the constructor, so this
            // object is already known to the context while that conversion runs.
            context.Register(reserve, this);
            IsBanquet = reserve.IsBanquet;
            Number = reserve.Number;
            StartTime = reserve.DateTime;
            Duration = reserve.Duration;
            GuestsCount = reserve.GuestsCount;
            ActivityType = reserve.ActivityType;
            Comment = reserve.Comment;
            Customer = new Customer(customer, null);
            // Phone is stored in international format rather than as held on the reserve.
            Phone = reserve.Phone.ConvertToInternationalFormat();
            // A table without its own section falls back to the section of the default table from
            // the orders service; each table is wrapped with the section chosen for it.
            Tables = reserve.ReservedTables.Select(table => context.WrapContext.WrapOrGetWrapped(table, table.TryGetSection() ?? ServiceFactory.Instance.Orders.GetDefaultTable().GetSection())).ToList();
            // The null-safe conversion matches the nullable Order property, covering a reserve for
            // which TryGetOrder finds no order.
            Order = context.NullSafeConvertOrGetConverted(reserve.TryGetOrder());
            LastModifiedTime = reserve.Modified;
        }

        #endregion init

        #region IReserve implementation

        /// <see cref="IReserve.IsBanquet"/>
        public bool IsBanquet { get; }

        /// <see cref="IReserve.Number"/>
        public int Number { get; }

        /// <see cref="IReserve.StartTime"/>
        public DateTime StartTime { get; }

        /// <see cref="IReserve.Duration"/>
        public TimeSpan Duration { get; }

        /// <see cref="IReserve.GuestsCount"/>
        public int GuestsCount { get; }

        /// <see cref="IReserve.ActivityType"/>
        public string? ActivityType { get; }

        /// <see cref="IReserve.Comment"/>
        public string? Comment { get; }

        /// <see cref="IReserve.Customer"/>
        public ICustomer Customer { get; }

        /// <see cref="IReserve.Phone"/>
        public string Phone { get; }

        /// <see cref="IReserve.Order"/>
        public IOrder? Order { get; }

        /// <see cref="IReserve.Tables"/>
        public IEnumerable<ITable> Tables { get; }

        /// <see cref="IReserve.LastModifiedTime"/>
        public DateTime LastModifiedTime { get; }

        #endregion IReserve implementation
    }
}
