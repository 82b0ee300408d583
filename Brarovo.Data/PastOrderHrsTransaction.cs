namespace Brarovo.Data {
	/// <summary>
	/// Данные транзакции по карте гостя
	/// </summary>
	[Brarovo.Framework.Data.DataClassAttribute("PastOrderHrsTransaction")]
	public class PastOrderHrsTransaction {
		
		/// <summary>
		/// Имя гостя
		/// </summary>
		private string guestName;
		
		/// <summary>
		/// Идентификатор гостя
		/// </summary>
		private string guestHrsIdentifier;
		
		/// <summary>
		/// Номер комнаты
		/// </summary>
		private string roomNumber;
		
		/// <summary>
		/// The data framework uses this constructor. All fields stay null.
		/// </summary>
		protected PastOrderHrsTransaction() {
		}
		
		/// <summary>
		/// Stores the strings as given, with no checks for null or empty values.
		/// </summary>
		public PastOrderHrsTransaction(string guestName, string guestHrsIdentifier, string roomNumber) {
			this.guestName = guestName;
			this.guestHrsIdentifier = guestHrsIdentifier;
			this.roomNumber = roomNumber;
		}
		
		/// <summary>
		/// Имя гостя
		/// </summary>
		public string GuestName {
			get {
				return this.guestName;
			}
			set {
				this.guestName = value;
			}
		}
		
		/// <summary>
		/// Идентификатор гостя
		/// </summary>
		public string GuestHrsIdentifier {
			get {
				return this.guestHrsIdentifier;
			}
			set {
				this.guestHrsIdentifier = value;
			}
		}
		
		/// <summary>
		/// Номер комнаты
		/// </summary>
		public string RoomNumber {
			get {
				return this.roomNumber;
			}
			set {
				this.roomNumber = value;
			}
		}
	}
}
