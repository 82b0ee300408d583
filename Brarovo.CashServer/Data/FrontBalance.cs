/*
 * Records one stock balance entry on the front: a product, an optional size, an amount and
 * operation info. These are set at construction or initialization and do not change afterwards.
 * Only the deletion flag and time change, through MarkAsDeleted.
 */
using System;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	[FrontRootEntity(IsUpgradable = true)]
	public sealed class FrontBalance : SynchronizedFrontEntity, IFrontBalance
	{
		[DefaultType(typeof(Product))]
		public IProduct Product { get; init; }

		[DefaultType(typeof(ProductSize))]
		public IProductSize ProductSize { get; init; }

		[DontSerializeIfDefaultValue]
		public decimal Amount { get; init; }

		[DefaultType(typeof(OperationInfo))]
		public IOperationInfo OperationInfo { get; init; }

		[DontSerializeIfDefaultValue]
		public bool Deleted { get; private set; }

		[DontSerializeIfDefaultValue]
		public DateTime DeletionDateTime { get; private set; }

		public FrontBalance()
		{
		}

		public FrontBalance(Guid id, IProduct product, IProductSize productSize, decimal amount, IOperationInfo operationInfo) : base(id)
		{
			// A product is required; size and operation info may be null.
			Product = product ?? throw new ArgumentNullException("product");
			ProductSize = productSize;
			Amount = amount;
			OperationInfo = operationInfo;
		}

		/// <summary>
		/// The first call stamps the local time, and any later call returns early, so the first
		/// deletion time is kept.
		/// </summary>
		public void MarkAsDeleted()
		{
			if (Deleted)
				return;

			Deleted = true;
			DeletionDateTime = DateTime.Now;
		}
	}
}
