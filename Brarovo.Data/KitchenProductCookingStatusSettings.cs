/*
 * Holds kitchen settings for one cooking status: the status the record applies to, a display name,
 * whether it is active, whether the status is set automatically after an interval, and whether a
 * service report or a delivery sticker must be printed. Two fields are marked NotNullField, and
 * their setters throw ArgumentNullException on null; the other properties store whatever they are
 * given. Field initializers give an empty name, all flags false and an interval of 60.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("KitchenProductCookingStatusSettings")]
    public class KitchenProductCookingStatusSettings {

        /// <summary>
        /// Статус готовности блюда.
        /// </summary>
        [NotNullField]
        private KitchenProductCookingStatus kitchenProductCookingStatus;

        /// <summary>
        /// Имя настройки.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string name = "";

        /// <summary>
        /// Активен.
        /// </summary>
        [HasDefaultValue]
        private bool isActive = false;

        /// <summary>
        /// Задать статус автоматически.
        /// </summary>
        [HasDefaultValue]
        private bool isAutoComplete = false;

        /// <summary>
        /// Интервал автозакрытия.
        /// </summary>
        [HasDefaultValue]
        private int autoCompleteInterval = 60;

        /// <summary>
        /// Необходимо печатать отчет об оказанных услугах.
        /// </summary>
        [HasDefaultValue]
        private bool needPrintServiceCheque = false;

        /// <summary>
        /// Необходимо печатать стикер доставки.
        /// </summary>
        [HasDefaultValue]
        private bool needPrintDeliverySticker = false;

        /// <summary>
        /// This leaves kitchenProductCookingStatus null, so an instance built here holds a null
        /// status until the property is set.
        /// </summary>
        protected KitchenProductCookingStatusSettings() {
        }

        /// <summary>
        /// Arguments are stored as given, without the null check the setters apply, and the other
        /// fields keep their initializer defaults.
        /// </summary>
        public KitchenProductCookingStatusSettings( KitchenProductCookingStatus kitchenProductCookingStatus, string name ) {
            this.kitchenProductCookingStatus = kitchenProductCookingStatus;
            this.name = name;
        }

        public KitchenProductCookingStatus KitchenProductCookingStatus {
            get {
                return kitchenProductCookingStatus;
            }
            // Null is refused here, so the NotNullField marking holds for values assigned through
            // the property.
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                kitchenProductCookingStatus = value;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                name = value;
            }
        }

        public bool IsActive {
            get {
                return isActive;
            }
            set {
                isActive = value;
            }
        }

        public bool IsAutoComplete {
            get {
                return isAutoComplete;
            }
            set {
                isAutoComplete = value;
            }
        }

        /// <summary>
        /// There is no range check: zero or a negative value is stored as is, and the default is
        /// 60.
        /// </summary>
        public int AutoCompleteInterval {
            get {
                return autoCompleteInterval;
            }
            set {
                autoCompleteInterval = value;
            }
        }

        public bool NeedPrintServiceCheque {
            get {
                return needPrintServiceCheque;
            }
            set {
                needPrintServiceCheque = value;
            }
        }

        public bool NeedPrintDeliverySticker {
            get {
                return needPrintDeliverySticker;
            }
            set {
                needPrintDeliverySticker = value;
            }
        }
    }
}
