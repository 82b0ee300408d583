/*
 * Discount driver holding a server name, machine and employee ids and two flags for a discount
 * device; the device goes to the base type and the rest is plain storage.
 */
namespace Brarovo.Data {
	using Brarovo.Data;
	using System;
	
	[Brarovo.Framework.Data.DataClassAttribute("LuckyTicketDriver")]
	public partial class LuckyTicketDriver : Brarovo.Data.DiscountDriver {
		/// <summary>
		/// Has no default attribute and no initializer, so it stays null unless the constructor or
		/// setter supplies it.
		/// </summary>
		private string serverName;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private int machinId;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private int employeeId;
		
		/// <summary>
		/// Field initializers run under every constructor, so both flags start true even for the
		/// RPC form; PerformEnoughMeansValidation is null only if set so.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private bool performCardCash = true;
		
		[Brarovo.Framework.Data.HasDefaultValueAttribute()]
		private System.Nullable<bool> performEnoughMeansValidation = true;
		
		[System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public LuckyTicketDriver() {
		}
		
		/// <summary>
		/// The device is passed to the base constructor, and the server name is stored as given,
		/// null included.
		/// </summary>
		public LuckyTicketDriver(Brarovo.Data.DiscountDevice device, string serverName) : 
				base(device) {
			this.serverName = serverName;
		}

		public string ServerName {
			get {
				return this.serverName;
			}
			set {
				this.serverName = value;
			}
		}

		public int MachinId {
			get {
				return this.machinId;
			}
			set {
				this.machinId = value;
			}
		}

		public int EmployeeId {
			get {
				return this.employeeId;
			}
			set {
				this.employeeId = value;
			}
		}

		public bool PerformCardCash {
			get {
				return this.performCardCash;
			}
			set {
				this.performCardCash = value;
			}
		}

		public System.Nullable<bool> PerformEnoughMeansValidation {
			get {
				return this.performEnoughMeansValidation;
			}
			set {
				this.performEnoughMeansValidation = value;
			}
		}
	}
}
