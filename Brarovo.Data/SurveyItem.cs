/*
 * Stores one persisted survey item, a type and a localizable question, both marked NotNull and
 * guarded against null by their setters.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("SurveyItem")]
    public class SurveyItem : PersistedEntity
    {
        [NotNullField] private SurveyType type;
        [NotNullField] private LocalizableValue question;

        protected SurveyItem()
        {
        }
        /// <summary>
        /// Assigns both fields directly; the protected parameterless constructor instead leaves
        /// them null until set.
        /// </summary>
        public SurveyItem(Guid id, SurveyType type, LocalizableValue question)
            : base(id)
        {
            this.type = type;
            this.question = question;
        }

        public SurveyType Type
        {
            get { return type; }
            // Both setters throw ArgumentNullException on null, so once an item has a type and
            // question it cannot lose them through these properties.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");

                type = value;
            }
        }
        public LocalizableValue   Question
        {
            get { return question; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");

                question = value;
            }
        }
    }
}
