/*
 * Reuses MercuryDriver with its own name and description resources. CharCount and font widths stay
 * at 40, and AgentModel is inherited, so it reports "MercuryDriver".
 */
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    [DataClass("MstarTKDriver")]
    public class MstarTKDriver : MercuryDriver
    {
        public override bool CanPrint => true;

        public override string Name => Resources.MstarTKDriverName;

        public override string Description => Resources.MstarTKDriverDescriptionFiscalRegistrar;

        public override int CharCount => 40;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            base.InitPrintParams(settings, baseWidth);

            // Runs after MercuryDriver's own assignment of the same 40 values.
            font0Width = 40;
            font1Width = 40;
            font2Width = 40;
        }
    }
}
