using Brarovo.Data.Properties;
using Brarovo.Framework.Check;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security.Licensing;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;
using DataPropertyAttribute = Brarovo.Framework.Data.DataPropertyAttribute;
using TransientAttribute = Brarovo.Framework.Data.TransientAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Представление фискального принтера Спарк ФН.
    /// </summary>
    [DataClass(nameof(SparkFnDriver))]
    public class SparkFnDriver : ChequePrinterDriver, ICharCount {

        /// <summary>
        /// Модель агента
        /// </summary>
        public override string AgentModel => nameof(SparkFnDriver);

        /// <inheritdoc/>
        public override string Name => Resources.SparkFnDriverName;

        /// <inheritdoc/>
        public override string Description => Resources.SparkFnDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Количество символов в строке на чековой ленте
        /// </summary>
        public int CharCount => this.font0Width;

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
        public override bool CanPrintLogo => false;

        /// <summary>
        /// Возможность печати фото.
        /// </summary>
        public override bool CanPrintImage => false;

        public override bool ZeroCashOnClose => true;

        /// <summary>
        /// Unlike the other drivers, CharCount here reads font0Width, so the width chosen below is
        /// also the reported line length.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);
            
            // Widths of 7 or less, and a missing width, fall back to 42. For example, 5 gives 42
            // and 8 gives 8.
            var width = (baseWidth != null && baseWidth > 7) ? baseWidth.Value : 42;

            this.font0Width = width;
            // Both wide fonts get the same width derived from the standard width.
            this.font1Width = AgentDriverHelper.GetWideFontWidth(width);
            this.font2Width = AgentDriverHelper.GetWideFontWidth(width);
        }
    }
}
