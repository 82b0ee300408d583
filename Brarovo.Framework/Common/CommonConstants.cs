using System;
using System.Collections.Generic;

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
    }
}
