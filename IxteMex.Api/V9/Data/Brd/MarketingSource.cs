/*
 * A serializable entity carrying only an id and a name; GetObjectData writes both under the keys
 * Id and Name, and the private constructor reads them back in the same form.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Brd
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV9::IxteMex.Api.Data.Brd;
	using IxteMexApiV9::IxteMex.Api.Data.Common;

	/// <summary>
	/// Рекламный источник
	/// </summary>
	[Serializable]
	internal sealed class MarketingSource : Entity, IMarketingSource, ISerializable
	{
		public MarketingSource(Guid id) : base(id)
		{}

		/// <summary>
		/// The id is read in the base initializer because the Entity constructor needs it before
		/// Name is set.
		/// </summary>
		private MarketingSource(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

		public string Name { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", base.Id);
			info.AddValue("Name", Name);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
