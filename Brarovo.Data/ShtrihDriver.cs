using Brarovo.Data.Properties;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security.Licensing;
using Brarovo.Framework.Check;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;
using DataPropertyAttribute = Brarovo.Framework.Data.DataPropertyAttribute;
using TransientAttribute = Brarovo.Framework.Data.TransientAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Представление фискального принтера Штрих-М
    /// </summary>
    [DataClass("ShtrihDriver")]
    public class ShtrihDriver : ChequePrinterDriver, ICharCount {

        /// <summary>
        /// Модель агента
        /// </summary>
        public override string AgentModel => nameof(ShtrihDriver);

        /// <inheritdoc/>
        public override string Name => Resources.ShtrihMDriverName;

        /// <inheritdoc/>
        public override string Description => Resources.ShtrihMDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Процесс работы драйвера завершён
        /// </summary>
        public override bool IsObsolete => true;

        /// <summary>
        /// Количество символов в строке на чековой ленте
        /// </summary>
        public int CharCount=> 48;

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
        public override bool CanPrintBarcode => true;

        /// <summary>
        /// Возможность печати QR кодов.
        /// </summary>
        public override bool CanPrintQrCode => true;

        /// <summary>
        /// Возможность печати логотипов.
        /// </summary>
        public override bool CanPrintLogo => true;

        /// <summary>
        /// Возможность печати фото.
        /// </summary>
        public override bool CanPrintImage => true;

        /// <summary>
        /// When a base width is given it drives all three fonts, with the wide fonts from the
        /// helper; otherwise the widths are 48 for the standard font and 24 for the wide ones.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);
            if(baseWidth.HasValue) {
                var width = baseWidth.Value;
                this.font0Width = width;
                // f1 and f2 always get the same width.
                this.font1Width = AgentDriverHelper.GetWideFontWidth(width);
                this.font2Width = AgentDriverHelper.GetWideFontWidth(width);
            } else {
                // These defaults match CharCount (48), which stays fixed even when baseWidth
                // changes font0Width.
                this.font0Width = 48;
                this.font1Width = 24;
                this.font2Width = 24;
            }
        }
    }

}
