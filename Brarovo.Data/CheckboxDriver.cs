/*
 * Driver for the Checkbox fiscal register, built on ArtSoftFiscalRegisterDriver. It turns printing
 * on. After the base initialisation it sets all three font widths to 43 characters, whatever base
 * width was passed in.
 */
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <remarks>
    /// Перед манипуляциями с этим классом (в том числе с Description), следует проконсультироваться с
    /// Экспертом МодульКасса
    /// </remarks>
    [DataClass("CheckboxDriver")]
    public class CheckboxDriver : ArtSoftFiscalRegisterDriver, ICharCount
    {
        public override bool CanPrint => true;

        public override string Name
        {
            get { return Properties.Resources.CheckboxDriverName; }
        }

        public override string Description
        {
            get { return Properties.Resources.CheckboxDriverDescription; }
        }

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);
            // The baseWidth argument has no effect here, so the normal font and both wide fonts
            // get the same 43-character width.
            font0Width = 43;
            font1Width = 43;
            font2Width = 43;
        }
    }
}
