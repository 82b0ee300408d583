namespace IxteMex.Api.Data.Documents
{
    public enum DocumentType
    {
        ORDER_ADDITION,
        ORDER_WRITEOFF,
        MANUAL_WRITEOFF,
        MONEY_INTAKE,
        CAFE_SETUP_PUTTING,
        CAFE_SETUP_REMOVAL,
        INVENTORY,
        MONEY_OUTCOME,
        INCOMING_INVOICE,
    }
}
