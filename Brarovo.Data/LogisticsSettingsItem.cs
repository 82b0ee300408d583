using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// One delivery point in the logistics settings. IsEnabled defaults to false, so a new item is
	/// not processed until enabled.
	/// </summary>
	[DataClass("LogisticsSettingsItem")]
	public class LogisticsSettingsItem {

		[HasDefaultValue]
		private bool isEnabled;

		public LogisticsSettingsItem(){
		}

		/// <summary>
		/// Sets terminal and address but leaves IsEnabled false. A caller must enable the item
		/// separately.
		/// </summary>
		public LogisticsSettingsItem(Terminal deliveryTerminal, string address){
			this.deliveryTerminal = deliveryTerminal;

			this.address = address;
		}

		/// <summary>
		///   Выбрана ли точка доставки для обработки.
		/// </summary>
		public bool IsEnabled{
			get {
				return isEnabled;
			}
			set {
				isEnabled = value;
			}
		}

		/// <summary>
		///   Терминал доставки
		/// </summary>
		private Terminal deliveryTerminal;
		/// <summary>
		///   Терминал доставки
		/// </summary>
		public Terminal DeliveryTerminal{
			get{
				return deliveryTerminal;
			}
			set{
				deliveryTerminal = value;
			}
		}

		/// <summary>
		///   Адрес
		/// </summary>
		private string address;
		/// <summary>
		///   Адрес
		/// </summary>
		public string Address{
			get{
				return address;
			}
			set{
				address = value;
			}
		}
	}
}
