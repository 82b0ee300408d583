/*
 * Holds a survey question together with its SurveyType and serializes it through ISerializable.
 * GetObjectData and the private constructor use the same three keys, Id, Type and Question, and
 * the Id reaches the Entity base before the other two are assigned.
 */
extern alias IxteMexApiV8;
using System;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using System.Runtime.Serialization;

namespace IxteMex.Api.V8.Data.Brd
{
    [Serializable]
    internal sealed class SurveyItem : Entity, ISurveyItem, ISerializable
    {
        /// <summary>
        /// Sets only the Id; Type keeps the enum's default value and Question stays null until set.
        /// </summary>
        public SurveyItem(Guid id) : base(id) {
        }

        public SurveyType Type { get; set; }
        public string Question { get; set; }

        // Special deserialization constructor
        private SurveyItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid))) {
            // Read with typeof(SurveyType), so the boxed enum unboxes straight back.
            Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
            Question = (string)info.GetValue("Question", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
        )]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Rejects a null info before any AddValue call.
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Type", Type);
            info.AddValue("Question", Question);
        }

        #region IEntity Members
        /// <summary>
        /// Forwards to the inherited Id for callers that hold the object as IEntity.
        /// </summary>
        Guid IEntity.Id {
            get { return Id; }
        }
        #endregion
    }
}
