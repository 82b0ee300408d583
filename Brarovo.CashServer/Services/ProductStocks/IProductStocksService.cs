using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.ProductStocks
{
    /// <summary>
    /// Keeps the stocks of products cooked in advance: releases them into orders, takes returned
    /// and deleted entries back, and records batches and write-offs on the group's master.
    /// </summary>
    public interface IProductStocksService : IInitable, IDisposable
    {
        void ReleaseProducts(IEnumerable<IProductOrderItemBuilder> orderItems);

        /// <summary>
        /// Returns the entries to stock, each with the print time it was released at.
        /// </summary>
        void ReturnProducts(IEnumerable<Pair<IDishOrderEntry, DateTime>> orderEntriesWithPrintTime);

        void DeleteProducts(IEnumerable<IDishOrderEntry> deletedEntries);

        Task AddProductBatch(IProduct product, decimal amount, IUser user);

        Task EditLastProductBatch(IProduct product, DateTime editTime, decimal newAmount, IUser user);

        Task WriteoffProduct(IProduct product, decimal amount, IUser user);

        Task EditLastWriteoff(IProduct product, DateTime editTime, decimal newAmount, IUser user);

        Task WriteoffAll(IUser user);
    }
}
