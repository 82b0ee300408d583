/*
 * Carries a courier assignation address as five independent mutable strings: a raw text plus city,
 * street, house and building. No setter validates or links them, so any may be null and Raw is not
 * kept in step with the parts.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Адрес для разноса на курьера
	/// </summary>
	[DataClass("AssignationAddress")]
	public class AssignationAddress {
		private string raw;
		private string city;
		private string street;
		private string house;
		private string building;

		public string Raw {
			get {
				return raw;
			}
			set {
				raw = value;
			}
		}
		public string City {
			get {
				return city;
			}
			set {
				city = value;
			}
		}
		public string Street {
			get {
				return street;
			}
			set {
				street = value;
			}
		}
		public string House {
			get {
				return house;
			}
			set {
				house = value;
			}
		}
		public string Building {
			get {
				return building;
			}
			set {
				building = value;
			}
		}

		public AssignationAddress() {
		}
	}
}
