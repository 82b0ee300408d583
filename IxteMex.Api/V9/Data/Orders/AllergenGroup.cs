/*
 * Carries an allergen group's code and name as a serializable data object. The formatter calls
 * GetObjectData to write both strings under fixed keys and the private constructor to read them
 * back.
 */
extern alias IxteMexApiV9;
#region Using directives

using System;

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Common;
#endregion

namespace IxteMex.Api.V9.Data.Orders
{
	[System.Serializable]
	internal sealed class AllergenGroup : IxteMexApiV9::IxteMex.Api.Data.Orders.IAllergenGroup, ISerializable
	{
		public AllergenGroup()
		{
			// empty
		}

		public string Code { get; set; }
		public string Name { get; set; } 

		/// <summary>
		/// These keys must match those written in GetObjectData; a renamed key makes GetValue throw
		/// during deserialization.
		/// </summary>
		private AllergenGroup(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Code = (string) info.GetValue("Code", typeof (string));
            Name = (string) info.GetValue("Name", typeof (string));
		}

		[System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Code", this.Code);
            info.AddValue("Name", this.Name);
		}
	}
}
