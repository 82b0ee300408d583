namespace Brarovo.CashServer.Services.Licensing
{
    /// <summary>
    /// Page the front shows on the block (login) screen, as the licence and the cafe setup allow.
    /// </summary>
    public enum BlockPageType
    {
        PRE_ORDER,
        TABLE_LIST,
        SCHEMA,
        DELIVERY_LIST
    }
}
