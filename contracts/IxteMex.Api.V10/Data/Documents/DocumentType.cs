namespace IxteMex.Api.Data.Documents
{
    public enum DocumentType
    {
        CAFE_SETUP_PUTTING,
        CAFE_SETUP_REMOVAL,
        INCOMING_INVOICE,
        INVENTORY,
        MANUAL_WRITEOFF,
        MONEY_INTAKE,
        MONEY_OUTCOME,
        ORDER_ADDITION,
        ORDER_WRITEOFF,
    }
}
