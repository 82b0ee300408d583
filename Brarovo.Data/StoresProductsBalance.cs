/*
 * Product balances per store at an optional timestamp, kept in a dictionary keyed by Store that
 * exists from construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("StoresProductsBalance")]
	public partial class StoresProductsBalance {
		private DateTime? timestamp;
		[NotNullField()]
		[HasDefaultValue()]
		private readonly Dictionary<Store, StoreBalance> balances = new Dictionary<Store, StoreBalance>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public StoresProductsBalance() {}
		
		public StoresProductsBalance(DateTime? timestamp) {
			this.timestamp = timestamp;
		}
		
		public DateTime? Timestamp {
			get { return timestamp; }
			set { timestamp = value; }
		}
		
		public Dictionary<Store, StoreBalance> Balances => balances;
	}
}
