/*
 * Holds an outside courier's name, phone and comment as strings, and writes them to and reads them
 * from SerializationInfo by hand.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourier : IExternalCourier, ISerializable
	{
        public ExternalCourier()
        {
		}
		
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Phone is a free string here rather than an IPhone, and it is stored without any format
		/// check.
		/// </summary>
		public string Phone
		{
			get;
			set;
		}
		
		public string Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Reads back the three keys written by GetObjectData. A missing key makes GetValue throw
		/// SerializationException.
		/// </summary>
		private ExternalCourier(SerializationInfo info, StreamingContext context)
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Phone = (string)info.GetValue("Phone", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Name", this.Name);
			info.AddValue("Phone", this.Phone);
			info.AddValue("Comment", this.Comment);
		}
	}
}
