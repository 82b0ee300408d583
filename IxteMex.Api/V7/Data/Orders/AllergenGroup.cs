extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class AllergenGroup : IAllergenGroup, ISerializable
	{
		public AllergenGroup()
		{
		}

		#region IAllergenGroup Members

		public string Code { get; set; }

		public string Name { get; set; }

		#endregion

		#region ISerializable Members

		private AllergenGroup(SerializationInfo info, StreamingContext context)
		{
			Code = (string) info.GetValue("Code", typeof (string));
			Name = (string) info.GetValue("Name", typeof (string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Code", Code);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}
