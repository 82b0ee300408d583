extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V6.Data.Brd
{
    /// <summary>
    /// Survey question entity, serialized with Id, Type and Question (as V7's).
    /// </summary>
    [Serializable]
    internal sealed class SurveyItem : Entity, ISurveyItem, ISerializable
    {
        public SurveyItem(Guid id) : base(id)
        {
        }

        public SurveyType Type { get; set; }

        public string Question { get; set; }

        private SurveyItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
            Question = (string)info.GetValue("Question", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
