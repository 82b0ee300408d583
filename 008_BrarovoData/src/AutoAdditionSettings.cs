/*
 * Keeps a list of auto-addition items and exposes it as the concrete list and through the
 * interface. It also gives the distinct product ids of the items not marked deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Interfaces;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("AutoAdditionSettings")]
	public class AutoAdditionSettings : PersistedEntity, IAutoAdditionSettings
	{
		[NotNullField, HasDefaultValue]
		readonly List<AutoAdditionSettingsItem> items = new List<AutoAdditionSettingsItem>();

		public List<AutoAdditionSettingsItem> Items
		{
			get
			{
				return items;
			}
		}

		public IEnumerable<IAutoAdditionSettingsItem> GetItems()
		{
			return items;
		}

		public IEnumerable<Guid> AutoAdditionProductIds
		{
			// The query runs again on each enumeration, so later list changes show up; items for
			// products A, A and a deleted B yield only A.
			get { return items.Where( aas => !aas.Deleted ).Select( aas => aas.ProductId ).Distinct(); }
		}

		protected AutoAdditionSettings()
		{
		}

		public AutoAdditionSettings( Guid id )
			: base( id )
		{
		}
	}
}
