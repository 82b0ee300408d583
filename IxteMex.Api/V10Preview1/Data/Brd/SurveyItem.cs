/*
 * Holds one survey question and its SurveyType as a Guid-keyed entity, and serializes it by hand
 * through matching keys in GetObjectData and the private constructor, which hands the stored Id to
 * the base entity.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class SurveyItem : Api.Data.Entity, ISurveyItem, ISerializable
    {
        public SurveyItem(Guid id) : base(id)
        {
        }

        public SurveyType Type { get; set; }

        public string Question { get; set; }

        private SurveyItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Type is stored as the boxed enum, so a stored value keeps its meaning only while the
            // SurveyType numbering stays the same; a missing key throws SerializationException.
            Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
            Question = (string)info.GetValue("Question", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Type", Type);
            info.AddValue("Question", Question);
        }
    }
}
