/*
 * Holds one survey question together with its SurveyType as an Entity keyed by a Guid, and
 * serializes Id, Type and Question.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class SurveyItem : IxteMex.Api.Data.Entity, ISurveyItem, ISerializable, IxteMex.Api.Data.Common.IEntity
	{
        public SurveyItem(System.Guid id) : base(id)
        {
		}
		
		public IxteMex.Api.Data.Brd.SurveyType Type
		{
			get;
			set;
		}
		
		public string Question
		{
			get;
			set;
		}

		/// <summary>
		/// Chains to this(id) so the base identity is set first. Type is then read with
		/// typeof(SurveyType) and cast back to the enum it was written as.
		/// </summary>
		private SurveyItem(SerializationInfo info, StreamingContext context) : this((System.Guid)info.GetValue("Id", typeof(System.Guid)))
		{
			Type = (IxteMex.Api.Data.Brd.SurveyType)info.GetValue("Type", typeof(IxteMex.Api.Data.Brd.SurveyType));
			Question = (string)info.GetValue("Question", typeof(string));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Id", this.Id);
			info.AddValue("Type", this.Type);
			info.AddValue("Question", this.Question);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base Id, which is the same value stored under the Id
		/// key.
		/// </summary>
		System.Guid IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
