/*
 * Carries an order's coupon string and a list of applied manual condition Guids, and saves and
 * restores both through ISerializable. GetObjectData writes them under fixed keys, and the private
 * constructor reads the same keys back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace IxteMex.Api.V6.Data.Orders {
	[Serializable]
	internal sealed class BraratroCard51OrderInfo : IxteMexApiV6::IxteMex.Api.Data.Orders.IBraratroCard51OrderInfo, System.Runtime.Serialization.ISerializable {
		#region constructor
		public BraratroCard51OrderInfo() {

		}
		#endregion

		#region public properties

		public string Coupon { get; set; }

		public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }

		#endregion

		#region private - serialization

		/// <summary>
		/// The formatter calls this during deserialization. Each key must match the one written in
		/// GetObjectData, or GetValue throws SerializationException.
		/// </summary>
		private BraratroCard51OrderInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			Coupon = (string)info.GetValue("Coupon", typeof(string));
			AppliedManualConditions = (IReadOnlyList<Guid>)info.GetValue("AppliedManualConditions", typeof(IReadOnlyList<Guid>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}

			info.AddValue("Coupon", Coupon);
			// The list is added as one object, so the formatter records and rebuilds its concrete
			// runtime type, not just the IReadOnlyList interface.
			info.AddValue("AppliedManualConditions", AppliedManualConditions);
		}

		#endregion
	}
}
