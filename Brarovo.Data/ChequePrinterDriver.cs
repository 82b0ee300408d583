/*
 * Abstract base for cheque printer drivers that sets cautious defaults. It uses no markup encoding
 * and no code-page mapping, applies the default page settings, turns off printing and font sizes,
 * and sets every optional capability flag to false. Those flags cover cash zeroing, cancellation,
 * bill tasks, bill-number checks, register status, prepay and detailed prepay cheques, custom
 * duplicates, multiple marking codes and buy cheques. FontsSizes, StartDocument, ProcessPagecut,
 * ProcessFeedLines and EndDocument all throw InvalidOperationException, so any code path that
 * reaches them on a driver that does not override them fails at once. All the dot-based geometry
 * values are null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Абстрактный класс-предок для всех драйверов чековых принтеров
    /// </summary>
    public abstract partial class ChequePrinterDriver : PrinterDriver
    {
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.None;

        /// <summary>
        /// Throws on read instead of returning an empty dictionary, so font metrics have to come
        /// from an override.
        /// </summary>
        public override Dictionary<string, ElementMetrics> FontsSizes => throw new InvalidOperationException();

        /// <summary>
        /// Null, not an empty dictionary, so callers get no code-page mapping at all.
        /// </summary>
        public override Dictionary<string, string> DefaultCodePageCommandMapping => null;

        public override IPrinterPageSettings GetDefaultPageSettings() => PrinterPageSettings.Default;

        public override void StartDocument(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            throw new InvalidOperationException();
        }

        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Subclasses turn printing on individually; for example, BrioFisFm32Driver and
        /// CheckboxDriver return true.
        /// </summary>
        public override bool CanPrint => false;

        public override bool CanUseFontSizes => false;

        /// <summary>
        /// Each virtual capability flag below is false here, and a driver overrides only the ones
        /// it supports, as CashServerDriver does for this flag.
        /// </summary>
        public virtual bool ZeroCashOnClose
        {
            get { return false; }
        }

        public virtual bool IsCancellationSupported
        {
            get { return false; }
        }

        public virtual bool IsBillTaskSupported
        {
            get { return false; }
        }

        public virtual bool NeedToCheckBillNumber
        {
            get { return false; }
        }

        public virtual bool IsRegisterStatusSupported => false;

        public virtual bool PrintNonFiscalPrepayCheque
        {
            get { return false; }
        }

        /// <summary>
        /// Печатать ли отдельно чек предоплаты, детализируя заказ по тарелкам
        /// </summary>
        public virtual bool PrintDetailedChequeWithPrepay
        {
            get { return false; }
        }

        /// <summary>
        /// Драйвер поддерживает нестандартную функциональность фискального дубликата чека (см. метод
        /// PrinterService.GetFiscalDuplicate(FiscalPrinters, OrderWrapper, CustomDuplicateCheck, string))
        /// </summary>
        public virtual bool IsCustomDuplicateCheckSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Драйвер поддерживает несколько кодов маркировки на одну единицу товара
        /// </summary>
        public virtual bool IsMultipleMarkingCodesPerUnitSupported => false;

        public virtual bool IsBuyChequeSupported => false;

        /// <inheritdoc cref="PrinterDriver.EffectiveWidthInDots" />
        public override int? EffectiveWidthInDots => null;

        /// <inheritdoc cref="PrinterDriver.EffectiveHeightInDots" />
        public override int? EffectiveHeightInDots => null;

        /// <summary>
        /// Like the width and height, the top margin and DPI are reported as null, so no dot-level
        /// geometry is available from these drivers.
        /// </summary>
        public override int? EffectiveMarginTopInDots => null;

        public override int? EffectiveDpi => null;
    }
}
