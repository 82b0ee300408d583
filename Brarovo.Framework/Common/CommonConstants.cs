using System;
using System.Collections.Generic;
using Quarimex.Pos.Contracts;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Limits shared by the front, the cash server and the plug-in API. Only the values the code
    /// shows are here (the checks that inline them and name these constants in their messages).
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>The longest order origin name, in characters.</summary>
        public const int MaxOrderOriginNameLength = 20;

        /// <summary>The longest preliminary order number, in characters.</summary>
        public const int MaxPreliminaryOrderNumberLength = 50;

        /// <summary>The longest activity type of a reserve or banquet, in characters (the reserves table holds nvarchar(50)).</summary>
        public const int MaxActivityTypeLength = 50;

        /// <summary>
        /// The forms a cash register's clock reading (RtcDateTime) is parsed in, invariant culture; the
        /// register service reads the same clock in this form.
        /// </summary>
        public static readonly string[] CashRegisterRtcDateTimeFormats = { "yyyy-MM-dd HH:mm:ss" };

        /// <summary>The largest amount of an order item (three places after the point).</summary>
        public const decimal MaximumItemAmount = 999.999m;

        /// <summary>The largest amount of a modifier per item; a modifier line's amount is at most this times <see cref="MaximumItemAmount"/>.</summary>
        public const decimal MaximumModifierAmount = 99m;

        /// <summary>The largest amount of a time-billed (time pay) product item.</summary>
        public const decimal MaximumTimePayProductAmount = 720m;

        /// <summary>The longest elapsed time of one time pay entry: its amount counts the started minutes.</summary>
        public static readonly TimeSpan MaximumTimePayServiceDuration = TimeSpan.FromMinutes((double)MaximumTimePayProductAmount);

        /// <summary>
        /// How long a warning about the operation at hand stays among the messages before it is taken
        /// out: as long as the API reckons such a message can matter (its MessagesHelper's 5 minutes),
        /// so it is not kept over a restart.
        /// </summary>
        public static readonly TimeSpan RemoveWarningMessagesInterval = TimeSpan.FromMinutes(5);

        /// <summary>How long a warning about the mark just scanned stays: a warning about the operation at hand, as <see cref="RemoveWarningMessagesInterval"/>.</summary>
        public static readonly TimeSpan MarkScanWarningMessageShowInterval = RemoveWarningMessagesInterval;

        /// <summary>How long a ready dish may wait before it counts as stale (the 10 minutes the kitchen model names).</summary>
        public static readonly TimeSpan CookedProductDeadDuration = TimeSpan.FromMinutes(10);

        /// <summary>
        /// The speeds a serial device (cash register, scales) can be set to: the standard RS-232 rates,
        /// up to the 115200 the port settings take by default.
        /// </summary>
        public static readonly IList<int> DeviceBaudRates = Array.AsReadOnly(new[] { 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 });

        /// <summary>
        /// How long the front's message tooltip stays before it hides itself: as long as a WPF tooltip
        /// stays by default (ToolTipService.ShowDuration, 5 s).
        /// </summary>
        public static readonly TimeSpan TooltipVisibilityDuration = TimeSpan.FromSeconds(5);

        // No file shows the values below; each is our choice, kept within what the callers' texts and rules admit.

        /// <summary>
        /// The longest guest or tab name, in characters (the front's keyboard dialog and the API's checks).
        /// Our choice: as long as the server's other short texts (activity type, preliminary order number).
        /// </summary>
        public const int MaxGuestNameLength = 50;

        /// <summary>
        /// The longest name of an order combo, in characters. Our choice: a combo's name stands on an
        /// order line as a product's does, and the front lets its own objects' names be 100 long.
        /// </summary>
        public const int MaxComboNameLength = 100;

        /// <summary>The shortest reserve (whole minutes; the reserve editor's "too small" text shows it in minutes). Our choice.</summary>
        public static readonly TimeSpan MinReserveDuration = TimeSpan.FromMinutes(15);

        /// <summary>The longest reserve (its "too long" text shows hours and minutes). Our choice: half a day.</summary>
        public static readonly TimeSpan MaxReserveDuration = TimeSpan.FromHours(12);

        /// <summary>The duration a new reserve gets. Our choice: two hours, within the reserve bounds.</summary>
        public static readonly TimeSpan DefaultReserveDuration = TimeSpan.FromHours(2);

        /// <summary>The shortest banquet. Our choice: banquets' bounds differ from reserves' (the reserve editor says so).</summary>
        public static readonly TimeSpan MinBanquetDuration = TimeSpan.FromHours(1);

        /// <summary>The longest banquet. Our choice: a whole day.</summary>
        public static readonly TimeSpan MaxBanquetDuration = TimeSpan.FromHours(24);

        /// <summary>The duration a new banquet gets. Our choice: four hours, within the banquet bounds.</summary>
        public static readonly TimeSpan DefaultBanquetDuration = TimeSpan.FromHours(4);

        /// <summary>
        /// How long before its start a reserve shows as "not much time". Our choice: longer than a
        /// table's usual preparing time, which the reserve model checks first.
        /// </summary>
        public static readonly TimeSpan ReserveWarningTime = TimeSpan.FromMinutes(30);

        /// <summary>The same for a banquet: larger than a reserve's, as the reserve model says. Our choice.</summary>
        public static readonly TimeSpan BanquetWarningTime = TimeSpan.FromHours(1);

        /// <summary>The upper bound of a delivery terminal's delivery duration in its settings editor. Our choice: a day.</summary>
        public static readonly TimeSpan MaxTerminalDeliveryDuration = TimeSpan.FromHours(24);

        /// <summary>
        /// How old a diagnostic message must be before the server issues it again with new receive and
        /// expire times. Our choice: well under the messages' default 12-hour expiry, so a standing
        /// problem's message does not expire while it lasts.
        /// </summary>
        public static readonly TimeSpan RepeatDiagnosticMessagesInterval = TimeSpan.FromHours(1);

        /// <summary>
        /// The card server protocol this client speaks, sent with its access token request: the version
        /// its settings name too (ClientProtocol.V1).
        /// </summary>
        public const ClientProtocol CurrentClientProtocol = ClientProtocol.V1;
    }
}
