/*
 * Holds the messages produced when a price list is saved; the list starts null and is replaced as
 * a whole through its setter.
 */
using System.Collections.Generic;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("PriceListSaveResult")]
	public partial class PriceListSaveResult {
		private List<string> messages;

		public List<string> Messages {
			get { return messages; }
			set { messages = value; }
		}
	}
}
