/*
 * Holds the state of a dialog that authorizes a restaurant card from a photo. The Photo dependency
 * property carries the image, and its change callback recomputes IsOkButtonEnabled, so OK is
 * allowed only while a photo is set. The constructor only fixes CreateGuestIfNotFound. No photo is
 * assigned there, so IsOkButtonEnabled keeps its registered default until Photo first changes.
 */
using Brarovo.Framework;
using System.Windows;
using System.Windows.Media.Imaging;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна авторизации ресторанной карты 5.1 по штрих-коду, или по QR-коду. 
    /// </summary>
    internal sealed class BraratroCard51AuthByPhotoModel : DisposableModelBase<BraratroCard51AuthByPhotoModel>,
        IBraratroCard51AuthByPhotoModel
    {
        #region IsOkButtonEnabled property

        /// <summary>
        /// The setter key stays private so only this class can change the flag; bindings read it
        /// through the public property below.
        /// </summary>
        private static readonly DependencyPropertyKey IsOkButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard51AuthByPhotoModel o) => o.IsOkButtonEnabled);

        public static readonly DependencyProperty IsOkButtonEnabledProperty =
            IsOkButtonEnabledPropertyKey.DependencyProperty;

        public bool IsOkButtonEnabled
        {
            get { return (bool)GetValue(IsOkButtonEnabledProperty); }
            private set { SetValue(IsOkButtonEnabledPropertyKey, value); }
        }

        #endregion

        public BraratroCard51AuthByPhotoModel(bool createGuestIfNotFound)
        {
            CreateGuestIfNotFound = createGuestIfNotFound;
        }

        #region Photo property

        public static readonly DependencyProperty PhotoProperty =
            Register((BraratroCard51AuthByPhotoModel o) => o.Photo, PhotoChanged_UpdateCache);

        public BitmapImage Photo
        {
            get { return (BitmapImage)GetValue(PhotoProperty); }
            set { SetValue(PhotoProperty, value); }
        }

        #endregion

        #region CacheUpdate
        /// <summary>
        /// Dependency property callbacks are static, so this forwards the change to the instance
        /// that owns the property.
        /// </summary>
        private static void PhotoChanged_UpdateCache(BraratroCard51AuthByPhotoModel self, DpChangedEventArgs<BitmapImage> e)
        {
            self.PhotoChanged(e);
        }
        #endregion

        private void PhotoChanged(DpChangedEventArgs<BitmapImage> e)
        {
            // Photo is re-read here rather than taken from the event arguments. Setting Photo back
            // to null disables OK again.
            IsOkButtonEnabled = Photo != null;
        }

        /// <summary>
        /// Следует автоматически создать гостя, если информация по коду карты с фотографии не найдена.
        /// </summary>
        public bool CreateGuestIfNotFound { get; private set; }
    }
}
