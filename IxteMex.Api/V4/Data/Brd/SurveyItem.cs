/*
 * Holds one survey question, an enum type plus its text, under a Guid id from the Entity base, and
 * serializes the three values by key. The id is read in the private constructor's base
 * initializer, before the body runs.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V4.Data.Brd
{
	[Serializable]
	internal sealed class SurveyItem : IxteMex.Api.Data.Entity, ISurveyItem, ISerializable
	{
		public SurveyItem(Guid id)
			: base(id)
		{
		}

		// ISurveyItem

		public SurveyType Type { get; set; }

		public string Question { get; set; }

		// ISerializable

		private SurveyItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The enum is stored boxed and cast back. A stored value outside the defined members
			// still casts without error.
			Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
			Question = (string)info.GetValue("Question", typeof(string));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Type", Type);
			info.AddValue("Question", Question);
		}
	}
}
