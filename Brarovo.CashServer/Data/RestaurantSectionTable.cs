/*
 * A placed resizable shape that links to a table; RestaurantSectionObject.ConvertFrom fills Table
 * and leaves it null when missing.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	public sealed class RestaurantSectionTable : RestaurantSectionResizableObject, IRestaurantSectionTable
	{
		public ITable Table {
			get;
			set;
		}
	}
}
