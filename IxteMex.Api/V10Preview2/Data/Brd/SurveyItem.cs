/*
 * Holds a survey question with its type as an entity with an id, implements ISurveyItem, and
 * serializes the id, type and question through matching keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class SurveyItem : IxteMex.Api.Data.Entity, ISurveyItem
    {
        public SurveyItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The enum is stored by value, so changing the numbering of SurveyType alters how older
        /// serialized data is read.
        /// </summary>
        public SurveyType Type { get; set; }

        public string Question { get; set; }

        #region Serialization

        /// <summary>
        /// The id goes to the entity base first, then the type and question text are restored from
        /// the same keys GetObjectData writes.
        /// </summary>
        private SurveyItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
            Question = (string)info.GetValue("Question", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Type", Type);
            info.AddValue("Question", Question);
        }
        #endregion

        /// <summary>
        /// Maps IEntity.Id onto the id held by the entity base.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
