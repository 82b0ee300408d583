/*
 * Holds one read-only stop-list row, taking the product, size, amount, formatted change time and
 * user name from a StopListItem once, at construction.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class StopListItemModel : ModelBase<StopListItemModel>, IStopListItemModel, IActionLogDisplayable
    {
        /// <summary>
        /// The product is checked for null, but stopListItem is dereferenced directly.
        /// </summary>
        public StopListItemModel(Brarovo.CashServer.Services.Data.IProduct product, StopListItem stopListItem, Brarovo.CashServer.Services.Data.IProductSize productSize)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            Product = product;
            Amount = stopListItem.Amount;
            // Formatted with "g" (short date and short time) in the current thread's culture at
            // construction. A missing date or user yields an empty string rather than null.
            ChangeTime = stopListItem.OperationInfo?.Date?.ToString("g", Thread.CurrentThread.CurrentCulture) ?? string.Empty;
            UserName = stopListItem.OperationInfo?.User?.Name ?? string.Empty;
            ProductSize = productSize;
        }

        public string Name => Product.Name;

        /// <summary>
        /// StopListEditModel sorts its rows by this value.
        /// </summary>
        public string LocalizedName => Product.GetLocalizedName();

        public decimal Amount { get; }

        public IProduct Product { get; }

        public string UserName { get; }

        public string ChangeTime { get; }

        public IProductSize ProductSize { get; }
        
        /// <summary>
        /// Also used as the debugger display text.
        /// </summary>
        public string ToActionLogString()
        {
            return $"{Product.Name}, {Amount}";
        }
    }
}
