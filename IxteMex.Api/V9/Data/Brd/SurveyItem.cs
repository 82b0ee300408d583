/*
 * A serializable entity pairing an id with a question text and a SurveyType value; GetObjectData
 * and the private constructor use the same three keys, Id, Type and Question.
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
	/// Элемент опроса
	/// </summary>
	[Serializable]
	internal sealed class SurveyItem : Entity, ISurveyItem, ISerializable
	{
		public SurveyItem(Guid id) : base(id)
		{}

		private SurveyItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The enum is written as a SurveyType and requested as that type, so renaming the key
			// on either side alone breaks the round trip.
			Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
			Question = (string)info.GetValue("Question", typeof(string));
		}

		/// <summary>
		/// Тип опроса
		/// </summary>
		public SurveyType Type { get; set; }

		/// <summary>
		/// Текст вопроса
		/// </summary>
		public string Question { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", base.Id);
			info.AddValue("Type", Type);
			info.AddValue("Question", Question);
		}

		/// <summary>
		/// IEntity.Id comes from the Entity base and is fixed by whichever constructor ran.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
