/*
 * Front entity holding the list of unsealed EGAIS products. Each instance is created with the
 * fixed InstanceId, so all instances share one Id.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities;


namespace Brarovo.CashServer.Data
{
	[FrontRootEntity(IsUpgradable = true)]
	public sealed class EgaisUnsealProducts: SynchronizedFrontEntity, IEgaisUnsealProducts
	{
		public EgaisUnsealProducts()
			: base(InstanceId)
		{
		}

		public static readonly Guid InstanceId = new Guid("B990A51D-6042-401D-B61E-B0557B10A315");

		public ICollection<IEgaisUnsealProduct> EgaisProducts
		{
			// Returns the inner list itself, so callers add and remove products directly on this
			// entity.
			get { return egaisProducts; }
		}

		private ICloneableList<IEgaisUnsealProduct> egaisProducts = new CloneSafeSynchronizedList<IEgaisUnsealProduct>();
	}
}
