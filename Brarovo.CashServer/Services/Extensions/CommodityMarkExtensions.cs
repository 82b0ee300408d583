/*
 * Pure mappings from a sale or return of a piece or fractional item to a marking status code, and
 * from a measuring unit kind to a numeric unit code. The constants hold those codes and the result
 * codes of a marking check. The extension overloads ignore or barely use the mark and forward to
 * the static versions, so callers may use either form.
 */
using Brarovo.CashServer.Services.Data;
namespace Brarovo.CashServer.Services.Extensions
{
    public static class CommodityMarkExtensions
    {
        private const int MarkingStatusPieceSold = 1;   // Предмет расчёта с одной единицей вида товара (предмет расчёта) в реализации
        private const int MarkingStatusFractionalSold = 2;   // Предмет расчета с дробным количеством вида товара (предмет расчета) в реализации
        private const int MarkingStatusPieceReturn = 3;   // Предмет расчета с одной единицей вида товара (предмет расчета) при возврате
        private const int MarkingStatusFractionalReturn = 4;   // Предмет расчета с дробным количеством вида товара (предмет расчета) при возврате

        public const int MarkingCheckFailStatusFailResult = 0;
        public const int MarkingCheckNegativeStatusFailResult = 1;
        public const int MarkingCheckPositiveStatusFailResult = 3;

        public const int MarkingCheckFailStatusFailOfflineModeResult = 16;
        public const int MarkingCheckNegativeStatusFailOfflineModeResult = 17;
        public const int MarkingCheckPositiveStatusFailOfflineModeResult = 19;
        public const int MarkingCheckPositiveStatusCorrectResult = 15;

        public const int MarkingCheckNegativeStatusUncorrectResult = 5;
        public const int MarkingCheckPositiveStatusUncorrectResult = 7;

        private const int MarkingUnitPieceItem = 0; // Штука, единица, предмет
        private const int MarkingUnitKg = 11; // Килограмм
        private const int MarkingUnitLitre = 41; // Литр

        public static int GetMarkingFfd12Status(this ICommodityMarkInfo mark, bool isFractionalAmount, bool isDelete)
        {
            // The mark itself is not read; the status depends only on the two flags.
            return GetMarkingFfd12Status(isFractionalAmount, isDelete);
        }

        public static int GetMarkingFfd12Status(bool isFractionalAmount, bool isDelete)
        {
            if (!isFractionalAmount)
            {
                // Example: isFractionalAmount false and isDelete true give
                // MarkingStatusPieceReturn (3); fractional with isDelete true gives
                // MarkingStatusFractionalReturn (4).
                return isDelete ? MarkingStatusPieceReturn : MarkingStatusPieceSold;
            }

            return isDelete ? MarkingStatusFractionalReturn : MarkingStatusFractionalSold;
        }

        /// <summary>
        /// A return turns into the matching sale and a sale into the matching return, piece or
        /// fractional; any other input becomes a piece return.
        /// </summary>
        public static int InvertMarkingFfd12Status(int status)
        {
            switch (status)
            {
                case MarkingStatusPieceReturn:
                    return MarkingStatusPieceSold;
                case MarkingStatusFractionalSold:
                    return MarkingStatusFractionalReturn;
                case MarkingStatusFractionalReturn:
                    return MarkingStatusFractionalSold;
                default:
                    // MarkingStatusPieceSold has no case of its own and reaches this default, as
                    // does any unknown value.
                    return MarkingStatusPieceReturn;
            }
        }

        public static int GetFfd12Unit(this ICommodityMarkInfo mark, IMeasuringUnit measuringUnit)
        {
            // A mark with a fractional amount is always reported in pieces, whatever the measuring
            // unit; a null mark falls through to the unit mapping.
            if (mark?.FractionalAmount != null)
            {
                return MarkingUnitPieceItem;
            }

            return GetFfd12Unit(measuringUnit);
        }

        public static int GetFfd12Unit(IMeasuringUnit measuringUnit)
        {
            if (measuringUnit == null)
            {
                // A missing unit falls back to the piece code.
                return GetDefaultFfd12Unit();
            }

            switch (measuringUnit.Kind)
            {
                case MeasuringUnitKind.Kilogram:
                    return MarkingUnitKg;
                case MeasuringUnitKind.Litre:
                    return MarkingUnitLitre;
                case MeasuringUnitKind.Portion:
                case MeasuringUnitKind.Piece:
                case MeasuringUnitKind.Custom:
                    return MarkingUnitPieceItem;
                default:
                    // Unknown kinds are reported as pieces, the same as the listed piece-like
                    // kinds.
                    return MarkingUnitPieceItem;
            }
        }

        public static int GetFfd12UnitForPrepay()
        {
            return MarkingUnitPieceItem;
        }

        public static int GetDefaultFfd12Unit()
        {
            return MarkingUnitPieceItem;
        }

        public static int? GetFfdWebkassaUnit(IMeasuringUnit measuringUnit)
        {
            // Unlike GetFfd12Unit, an unlisted kind yields null instead of the piece code, so
            // callers must handle a missing unit.
            switch (measuringUnit.Kind)
            {
                case MeasuringUnitKind.Kilogram:
                    return MarkingUnitKg;
                case MeasuringUnitKind.Litre:
                    return MarkingUnitLitre;
                case MeasuringUnitKind.Portion:
                case MeasuringUnitKind.Piece:
                case MeasuringUnitKind.Custom:
                    return MarkingUnitPieceItem;
                default:
                    return null;
            }
        }

        public static bool CanChangeQuality(this ICommodityMarkInfo mark, int diffAmount)
        {
            // Uses lifted nullable arithmetic: if the container or either amount is null, the <=
            // comparison is false, so the result is false. Example: a fractional amount of 2, a
            // diffAmount of 1 and a container amount of 5 give 3 <= 5, which is true.
            var markLimit = (int?) mark.Container?.Amount;
            var potentialAmount = mark.FractionalAmount + diffAmount;

            return potentialAmount <= markLimit && mark.FractionalAmount != null;
        }
    }
}
