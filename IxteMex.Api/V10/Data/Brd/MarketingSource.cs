/*
 * Names one marketing source, an Entity identified by a Guid, and serializes its Id and Name.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class MarketingSource : IxteMex.Api.Data.Entity, IMarketingSource, ISerializable, IxteMex.Api.Data.Common.IEntity
	{
        public MarketingSource(System.Guid id) : base(id)
        {
		}
		
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Reads Id first through this(id), so the Entity base is built before Name is set.
		/// </summary>
		private MarketingSource(SerializationInfo info, StreamingContext context) : this((System.Guid)info.GetValue("Id", typeof(System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Id", this.Id);
			info.AddValue("Name", this.Name);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base Id, which is the same value written under the
		/// Id key.
		/// </summary>
		System.Guid IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
