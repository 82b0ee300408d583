using System;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
    /// <summary>
    /// Описания сертификата / картинки к товару.
    /// </summary>
    [DataClass("ProductImage")]
    public class ProductImage
    {
        /// <summary>
        /// Тип сертификата / картинки
        /// </summary>
        private ProductImageType type;
        
        /// <summary>
        /// Дата, начиная с которой документ действителен.
        /// </summary>
        private DateTime? dateStart;
        
        /// <summary>
        /// дата, до которой действителен документ.
        /// </summary>
        private DateTime? dateEnd;
        
        /// <summary>
        /// Ссылка на картинку.
        /// </summary>
        private SavedImageInfo image;
        
        /// <summary>
        /// All fields stay null, so the type and the image must be assigned before use.
        /// </summary>
        public ProductImage()
        {
        }

        /// <summary>
        /// This does not check that dateStart comes before dateEnd. A null end date leaves the
        /// document with no end.
        /// </summary>
        public ProductImage(ProductImageType type, DateTime? dateStart, DateTime? dateEnd, SavedImageInfo image)
        {
            this.type = type;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.image = image;
        }

        public ProductImageType Type
        {
            get
            {
                return type;
            }
            set
            {
                this.type = value;
            }
        }

        public DateTime? DateStart
        {
            get
            {
                return dateStart;
            }
            set
            {
                this.dateStart = value;
            }
        }

        public DateTime? DateEnd
        {
            get
            {
                return dateEnd;
            }
            set
            {
                this.dateEnd = value;
            }
        }

        public SavedImageInfo Image
        {
            get
            {
                return image;
            }
            set
            {
                this.image = value;
            }
        }
    }
}
