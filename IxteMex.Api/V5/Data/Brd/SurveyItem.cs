/*
 * Holds a survey entry's type and question text along with the Id inherited from Entity, and
 * round-trips them through custom .NET serialization: GetObjectData writes three named values and
 * the private constructor reads the same names back.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;


namespace IxteMex.Api.V5.Data.Brd
{
    [Serializable]
    internal sealed class SurveyItem : IxteMex.Api.Data.Entity, ISurveyItem, ISerializable
    {
		
        public SurveyItem(Guid id) : base(id)
        {
        }
		
        public SurveyType Type { get; set; }
        
        public String Question { get; set; }
        
        /// <summary>
        /// The formatter calls this private constructor by reflection; Id is read inside the base
        /// call because Entity is built before this body runs.
        /// </summary>
        private SurveyItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
        
            this.Type = (SurveyType)info.GetValue("Type", typeof(SurveyType));
        
            this.Question = (String)info.GetValue("Question", typeof(String));
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // Values are looked up by name, so order is free but each key must match the
            // constructor's.
            info.AddValue("Id", this.Id);
        
            info.AddValue("Type", this.Type);
        
            info.AddValue("Question", this.Question);
        }
    }
}
