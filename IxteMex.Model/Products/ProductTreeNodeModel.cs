using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Ui.Helpers;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// A node of the front's menu tree over a product or product group of the server. Update
    /// re-reads the server entity and moves the node under its current parent group; deleted nodes
    /// stay in the tree (the menu filters hide them). The image is read when first asked and again
    /// after UpdateImage.
    /// </summary>
    internal abstract class ProductTreeNodeModel : IProductTreeNodeModel
    {
        private ProductGroupModel parent;
        private bool deleted;
        private int position;
        private Brush backColor;
        private Brush frontColor;
        private string name;
        private string localizedName;
        private Guid? imageId;
        private BitmapImage image;
        private bool isImageRead;

        protected ProductTreeNodeModel(Guid id)
        {
            Id = id;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id { get; }

        public bool Deleted { get => deleted; private set => Set(ref deleted, value, nameof(Deleted)); }

        public int Position { get => position; private set => Set(ref position, value, nameof(Position)); }

        public IProductGroupModel Parent => parent;

        public Brush BackColor { get => backColor; private set => Set(ref backColor, value, nameof(BackColor)); }

        public Brush FrontColor { get => frontColor; private set => Set(ref frontColor, value, nameof(FrontColor)); }

        public string Name { get => name; private set => Set(ref name, value, nameof(Name)); }

        public string LocalizedName { get => localizedName; private set => Set(ref localizedName, value, nameof(LocalizedName)); }

        public BitmapImage Image
        {
            get
            {
                if (!isImageRead)
                {
                    isImageRead = true;
                    image = imageId.HasValue ? ServiceFactory.Instance.SavedImages.TryGetImage(imageId.Value)?.ToBitmapImage() : null;
                }
                return image;
            }
        }

        /// <summary>
        /// Reads the node's server entity again: its data, and its place under its parent group
        /// (ordered by position).
        /// </summary>
        internal void Update(AllProductsModel allProducts)
        {
            var entity = ServiceFactory.Instance.ServerEntities.Get<IProductTreeEntity>(Id);
            UpdateEntity(entity);
            Deleted = entity.Deleted;
            Name = entity.Name;
            LocalizedName = GetLocalizedName(entity);
            BackColor = ToBrush(entity.Color);
            FrontColor = ToBrush(entity.FontColor);
            var positionChanged = Position != entity.Position;
            Position = entity.Position;
            if (imageId != entity.ImageId)
            {
                imageId = entity.ImageId;
                UpdateImage();
            }

            var newParent = allProducts.GetParentProductGroup(entity);
            if (newParent == parent && !positionChanged)
                return;
            parent?.RemoveChild(allProducts, this);
            newParent.AddChild(allProducts, this);
            if (newParent != parent)
            {
                parent = newParent;
                OnPropertyChanged(nameof(Parent));
            }
        }

        internal void UpdateImage()
        {
            isImageRead = false;
            image = null;
            OnPropertyChanged(nameof(Image));
        }

        protected virtual void UpdateEntity(IProductTreeEntity entity)
        {
        }

        protected virtual string GetLocalizedName(IProductTreeEntity entity) => entity.Name;

        protected void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static Brush ToBrush(RgbColor? color)
        {
            if (color == null)
                return null;
            var brush = new SolidColorBrush(color.Value.ToSystemColor().ToWPFColor());
            brush.Freeze();
            return brush;
        }
    }
}
