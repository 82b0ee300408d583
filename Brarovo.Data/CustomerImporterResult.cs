/*
 * Result of a customer import run. It holds counts of total, exchanged and filtered-out customers,
 * a dictionary of customers that were not exchanged, collections of invalid phones and invalid
 * birthdays, and an error message.
 */
using System.Collections.Generic;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("CustomerImporterResult")]
	public partial class CustomerImporterResult {
		/// <summary>
		/// No relation between the counts is checked here; the total is not compared with the
		/// exchanged and filtered-out counts.
		/// </summary>
		private int totalCustomersCount;
		private int exchangedCustomersCount;
		/// <summary>
		/// Maps a string key to a collection of strings; both constructors leave it null, so
		/// readers must handle null.
		/// </summary>
		private Dictionary<string, ICollection<string>> notExchangedCustomers;
		private ICollection<string> invalidPhonesInBraratroCard;
		private ICollection<string> invalidBirthdaysInBraratroCard;
		private int filteredOutByBraratroCardCustomersQuantity;
		private string errorMessage;
		
		protected CustomerImporterResult() {}
		
		/// <summary>
		/// Sets only the three counts and the message; the three collection properties stay null
		/// until they are assigned.
		/// </summary>
		public CustomerImporterResult(int totalCustomersCount, int exchangedCustomersCount, int filteredOutByBraratroCardCustomersQuantity, string errorMessage) {
			this.totalCustomersCount = totalCustomersCount;
			this.exchangedCustomersCount = exchangedCustomersCount;
			this.filteredOutByBraratroCardCustomersQuantity = filteredOutByBraratroCardCustomersQuantity;
			this.errorMessage = errorMessage;
		}
		
		public int TotalCustomersCount {
			get { return totalCustomersCount; }
			set { totalCustomersCount = value; }
		}
		
		public int ExchangedCustomersCount {
			get { return exchangedCustomersCount; }
			set { exchangedCustomersCount = value; }
		}
		
		public Dictionary<string, ICollection<string>> NotExchangedCustomers {
			get { return notExchangedCustomers; }
			set { notExchangedCustomers = value; }
		}
		
		public ICollection<string> InvalidPhonesInBraratroCard {
			get { return invalidPhonesInBraratroCard; }
			set { invalidPhonesInBraratroCard = value; }
		}
		
		public ICollection<string> InvalidBirthdaysInBraratroCard {
			get { return invalidBirthdaysInBraratroCard; }
			set { invalidBirthdaysInBraratroCard = value; }
		}
		
		public int FilteredOutByBraratroCardCustomersQuantity {
			get { return filteredOutByBraratroCardCustomersQuantity; }
			set { filteredOutByBraratroCardCustomersQuantity = value; }
		}
		
		/// <summary>
		/// Null unless set; the class never fills it itself.
		/// </summary>
		public string ErrorMessage {
			get { return errorMessage; }
			set { errorMessage = value; }
		}
	}
}
