/*
 * Describes a polygon by the coordinates of its lower-left corner, together with a delivery count
 * and a double weight. The corner coordinates are nullable, so a polygon may carry no position at
 * all.
 */
using System;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("DeliveryPolygon")]
	public class DeliveryPolygon {
		private int deliveryAmount;
		private double weight;
		private System.Nullable<double> latitudeLeftDownCorner;
		private System.Nullable<double> longitudeLeftDownCorner;

		/// <summary>
		/// Leaves every field at its default: zero count and weight, and null corner coordinates.
		/// </summary>
		protected DeliveryPolygon() {
		}

		/// <summary>
		/// Stores the arguments as given, with no range check on the count, the weight or the
		/// coordinates.
		/// </summary>
		public DeliveryPolygon(int deliveryAmount, double weight, System.Nullable<double> latitudeLeftDownCorner, System.Nullable<double> longitudeLeftDownCorner) {
			this.deliveryAmount = deliveryAmount;
			this.weight = weight;
			this.latitudeLeftDownCorner = latitudeLeftDownCorner;
			this.longitudeLeftDownCorner = longitudeLeftDownCorner;
		}

		public int DeliveryAmount {
			get {
				return deliveryAmount;
			}

			set {
				deliveryAmount = value;
			}
		}

		public double Weight {
			get {
				return weight;
			}

			set {
				weight = value;
			}
		}

		public System.Nullable<double> LatitudeLeftDownCorner {
			get {
				return latitudeLeftDownCorner;
			}

			set {
				latitudeLeftDownCorner = value;
			}
		}

		public System.Nullable<double> LongitudeLeftDownCorner {
			get {
				return longitudeLeftDownCorner;
			}

			set {
				longitudeLeftDownCorner = value;
			}
		}
	}
}
