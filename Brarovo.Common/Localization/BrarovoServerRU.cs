namespace Brarovo.Common.Localization
{
    /// <summary>
    /// Texts of the server's journal event types, by resource id ("EventType_" + the event type).
    /// </summary>
    public static class BrarovoServerRU
    {
        public static string EventType_deletedNewItems => nameof(EventType_deletedNewItems).GetLocalName();

        public static string EventType_deletedPrintedItems => nameof(EventType_deletedPrintedItems).GetLocalName();

        public static string EventType_deliveryOrderCreatedToBlackListUser => nameof(EventType_deliveryOrderCreatedToBlackListUser).GetLocalName();

        public static string EventType_inactivePriceListDocumentApplied => nameof(EventType_inactivePriceListDocumentApplied).GetLocalName();

        public static string EventType_productCookEdit => nameof(EventType_productCookEdit).GetLocalName();

        public static string EventType_substitutionCardRegistered => nameof(EventType_substitutionCardRegistered).GetLocalName();
    }
}
