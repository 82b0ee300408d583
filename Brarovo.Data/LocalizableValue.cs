using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A name stored on the server: either text of its own (typed by a user) or the id of a
    /// built-in text in the resources, which each client shows in its own language. Own text wins.
    /// </summary>
    [DataClass("LocalizableValue")]
    public class LocalizableValue
    {
        private string value;
        private string resourceId;

        public LocalizableValue()
        {
        }

        public LocalizableValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// The own text; null while the built-in text is used.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The id of the built-in text, used while there is no own text.
        /// </summary>
        public string ResourceId
        {
            get { return resourceId; }
            set { resourceId = value; }
        }

        /// <summary>
        /// What is shown: the own text, or else the resource id (null when neither is set).
        /// </summary>
        public EffectiveValue GetEffectiveValue()
        {
            return value != null || resourceId == null
                ? new EffectiveValue(value, null)
                : new EffectiveValue(null, resourceId);
        }

        public override string ToString()
        {
            return value ?? resourceId ?? string.Empty;
        }

        /// <summary>
        /// The shown form of a <see cref="LocalizableValue"/>: a text or a resource id, never both.
        /// </summary>
        public sealed class EffectiveValue
        {
            public EffectiveValue(string value, string resourceId)
            {
                Value = value;
                ResourceId = resourceId;
            }

            public string Value { get; }

            public string ResourceId { get; }
        }
    }
}
