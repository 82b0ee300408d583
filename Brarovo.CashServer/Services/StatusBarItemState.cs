/*
 * Immutable holder for one status bar item: its text, whether it reports a problem, a rank within
 * the byte range 0 to 255, and a width in pixels, all fixed at construction and not validated.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Условный класс для хранения состояния элемента RMS Статус-бара
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
    public sealed class StatusBarItemState
    {
        public StatusBarItemState(string status, bool hasProblem, byte rank, double widthPx)
        {
            Status = status;
            HasProblem = hasProblem;
            Rank = rank;
            WidthPx = widthPx;
        }

        public string Status { get; }

        public bool HasProblem { get; }

        public byte Rank { get; }

        public double WidthPx { get; }
    }
}
