using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A node of the product tree: a product or a product group, with its place (parent group,
    /// number) and its code.
    /// </summary>
    [DataClass("ProductTreeEntity")]
    public abstract class ProductTreeEntity : LocalizableNamePersistedEntity
    {
        private string description;
        private string num;
        private ProductGroup parent;
        private string code;
        private int? position;
        private RGBColor color;
        private RGBColor fontColor;
        private SavedImageInfo frontImage;

        protected ProductTreeEntity()
        {
        }

        /// <exception cref="ArgumentNullException">name or its value is null.</exception>
        /// <exception cref="ArgumentException">The name is an empty string.</exception>
        protected ProductTreeEntity(Guid id, LocalizableValue name, string code)
            : base(id, CheckName(name))
        {
            this.code = code;
        }

        /// <exception cref="ArgumentNullException">name or its value is null.</exception>
        /// <exception cref="ArgumentException">The name is an empty string.</exception>
        protected ProductTreeEntity(Guid id, LocalizableValue name, string description, string num,
            ProductGroup parent, string code)
            : this(id, name, code)
        {
            this.description = description;
            this.num = num;
            this.parent = parent;
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Num
        {
            get { return num; }
            set { num = value; }
        }

        /// <summary>
        /// The group the entity stands in; null at the root of the tree.
        /// </summary>
        public ProductGroup Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// The place among the group's children on the front; null when none is set.
        /// </summary>
        public int? Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// The button's background on the front; null for the default.
        /// </summary>
        public RGBColor Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// The button's text colour on the front; null for the default.
        /// </summary>
        public RGBColor FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }

        /// <summary>
        /// The image shown on the front's button; null when there is none.
        /// </summary>
        public SavedImageInfo FrontImage
        {
            get { return frontImage; }
            set { frontImage = value; }
        }

        private static LocalizableValue CheckName(LocalizableValue name)
        {
            if (name == null || name.Value == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (name.Value.Length == 0)
            {
                throw new ArgumentException("The name is empty", nameof(name));
            }
            return name;
        }
    }
}
