using Brarovo.Data.Properties;
using Brarovo.Framework.Check;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security.Licensing;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;
using DataPropertyAttribute = Brarovo.Framework.Data.DataPropertyAttribute;
using TransientAttribute = Brarovo.Framework.Data.TransientAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Представление фискального принтера Спарк.
    /// </summary>
    [DataClass(nameof(SparkDriver))]
    public class SparkDriver : ChequePrinterDriver, ICharCount {

        /// <summary>
        /// Модель агента
        /// </summary>
        public override string AgentModel => nameof(SparkDriver);

        /// <inheritdoc/>
        public override string Name => Resources.SparkDriverName;

        /// <inheritdoc/>
        public override string Description => Resources.SparkDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Количество символов в строке на чековой ленте
        /// </summary>
        public int CharCount => 48;

        /// <summary>
        /// Можно ли печатать чеки
        /// </summary>
        public override bool CanPrint => true;

        /// <summary>
        /// Можно ли использовать задание ширины шрифта (можно ли печатать строки разным шрифтом)
        /// </summary>
        public override bool CanUseFontSizes => true;

        /// <summary>
        /// Возможность печати штрих кодов.
        /// </summary>
        public override bool CanPrintBarcode => false;

        /// <summary>
        /// Возможность печати QR кодов.
        /// </summary>
        public override bool CanPrintQrCode => true;

        /// <summary>
        /// Возможность печати логотипов.
        /// </summary>
        public override bool CanPrintLogo => false;

        /// <summary>
        /// Возможность печати фото.
        /// </summary>
        public override bool CanPrintImage => false;

        /// <summary>
        /// A given base width scales all fonts; without one the widths are 48/24/24, matching
        /// CharCount.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);

            if(baseWidth.HasValue) {
                var width = baseWidth.Value;
                this.font0Width = width;
                // Both wide fonts share one width from the helper.
                this.font1Width = AgentDriverHelper.GetWideFontWidth(width);
                this.font2Width = AgentDriverHelper.GetWideFontWidth(width);
            } else {
                this.font0Width = 48;
                this.font1Width = 24;
                this.font2Width = 24;
            }
        }

        /// <summary>
        /// These capability flags are fixed for this device and do not depend on settings.
        /// </summary>
        public override bool ZeroCashOnClose => true;

        public override bool IsCancellationSupported => true;

        public override bool IsBillTaskSupported => true;

        public override bool NeedToCheckBillNumber => true;

        public override bool IsRegisterStatusSupported => true;
    }

}
