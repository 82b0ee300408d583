/*
 * Base for items in the product tree, holding a localisable name, a parent group, colours, a
 * position, a number and an image id, all settable only by subclasses. ReadProductTreeEntityFields
 * fills them from a Brarovo.Data.ProductTreeEntity. NameValue and NameResourceId let a subclass
 * expose the single name as two columns, one for a literal value and one for a resource id.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Элемент дерева продукции
    /// </summary>
    public abstract class ProductTreeEntity : ServerEntity, IProductTreeEntity
    {
        private LocalizableString name;
        /// <summary>
        /// Имя группы
        /// </summary>
        public string Name => name.Value;

        protected string NameValue
        {
            // Returns the text only when the name is not a resource id, while NameResourceId does
            // the reverse, so for any name one of the two is null.
            get => name.IsResourceId ? null : name.ValueOrResourceId;
            set
            {
                // A null is ignored rather than clearing the name, so a row carrying one null
                // column and one filled column gives the same name whichever setter runs first.
                if (value == null)
                {
                    return;
                }
                name = LocalizableString.FromValue(value);
            }
        }

        protected string NameResourceId
        {
            get => name.IsResourceId ? name.ValueOrResourceId : null;
            set
            {
                if (value == null)
                {
                    return;
                }
                name = LocalizableString.FromResourceId(value);
            }
        }
        
        /// <summary>
        /// Родительская группа
        /// </summary>
        public IProductGroup Parent { get; protected set; }

        /// <summary>
        /// Цвет фона
        /// </summary>
        public RgbColor? Color { get; protected set; }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public RgbColor? FontColor { get; protected set; }

        /// <summary>
        /// Позиция группы
        /// </summary>
        public int Position { get; protected set; }

        /// <summary>
        /// Номер группы
        /// </summary>
        public string Num { get; protected set; } = string.Empty;

        /// <summary>
        /// Id изображения
        /// </summary>
        public System.Guid? ImageId { get; protected set; }

        protected void ReadProductTreeEntityFields(Brarovo.Data.ProductTreeEntity source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            Position = source.Position.GetValueOrFakeDefault();
            // A missing source colour stays null; otherwise it is wrapped in a new RgbColor.
            Color = source.Color == null ? null : new RgbColor(source.Color);
            FontColor = source.FontColor == null ? null : new RgbColor(source.FontColor);
            // The parent is resolved through the context to the server-side ProductGroup, not kept
            // as the source object.
            Parent = cache.GetServerEntityForIfNotNull<ProductGroup, Brarovo.Data.ProductGroup>(source.Parent);
            // A null source number becomes an empty string, keeping the same non-null rule as the
            // initializer.
            Num = source.Num ?? string.Empty;
            // A source with no front image gives a null ImageId.
            ImageId = source.FrontImage?.ImageId;
        }

        /// <summary>
        /// Prints the resolved display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
