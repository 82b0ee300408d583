/*
 * Holds an official employee's name, which must not be null, and an optional saved signature
 * image.
 */
namespace Brarovo.Data
{
    using System;

    using Brarovo.Framework.Data;

    [DataClass("OfficialEmployee")]
    public class OfficialEmployee
    {
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public OfficialEmployee() { }

        public OfficialEmployee(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Starts as an empty string rather than null, so the parameterless constructor yields a
        /// usable Name. The setter rejects null, but the one-argument constructor assigns the field
        /// directly.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string name = "";
        public string Name { 
            get { 
                return this.name; 
            } 
            set {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value", @"Unable to assign null to property marked as NotNull");
                } 
                this.name = value; 
            } 
        }

        private SavedImageInfo signatureImage;
        public SavedImageInfo SignatureImage
        {
            get { return this.signatureImage; }
            set { this.signatureImage = value; }
        }
    }
}
