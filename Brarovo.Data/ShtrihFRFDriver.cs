using Brarovo.Data.Properties;
using Brarovo.Framework.Check;
using Brarovo.Framework.Data;

using DataClassAttribute = Brarovo.Framework.Data.DataClassAttribute;
using DataPropertyAttribute = Brarovo.Framework.Data.DataPropertyAttribute;
using TransientAttribute = Brarovo.Framework.Data.TransientAttribute;

namespace Brarovo.Data {
    /// <summary>
    /// Представление фискального принтера Штрих-ФР-ф.
    /// </summary>
    [DataClass(nameof(ShtrihFRFDriver))]
    public class ShtrihFRFDriver : ShtrihDriver, ICharCount {

        /// <summary>
        /// Можно ли печатать чеки
        /// </summary>
        public override bool CanPrint => true;

        /// <inheritdoc/>
        public override string Name => Resources.ShtrihFRFDriverName;

        /// <inheritdoc/>
        public override string Description => Resources.ShtrihFRFDriverDescriptionFiscalRegistrar;

        /// <summary>
        /// Процесс работы драйвера завершён
        /// </summary>
        public override bool IsObsolete => false;

        /// <summary>
        /// Можно ли использовать задание ширины шрифта (можно ли печатать строки разным шрифтом)
        /// </summary>
        public override bool CanUseFontSizes => true;

        /// <summary>
        /// Количество символов в строке на чековой ленте
        /// </summary>
        public int CharCount => 36;
       
        /// <summary>
        /// Cash is not zeroed on close, in contrast to the Spark drivers.
        /// </summary>
        public override bool ZeroCashOnClose => false;

        /// <summary>
        /// This fully replaces the widths the ShtrihDriver override just set, because the branch
        /// runs after the base call.
        /// </summary>
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth) {
            base.InitPrintParams(settings, baseWidth);
            if(baseWidth.HasValue)  {
                var width = baseWidth.Value;
                this.font0Width = width;
                this.font1Width = AgentDriverHelper.GetWideFontWidth(width);
                this.font2Width = AgentDriverHelper.GetWideFontWidth(width);
            } else {
                // These defaults match this class's CharCount of 36, with half that for the wide
                // fonts.
                this.font0Width = 36;
                this.font1Width = 18;
                this.font2Width = 18;
            }
        }
    }
}
