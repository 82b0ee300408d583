/*
 * Kinds of loyalty action a tree node can represent, from free products to combos.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public enum LoyaltyActionType
    {
        FreeProduct,

        Upsale,

        Prompt,

        CollectCombo,

        AddProductAndCollectCombo
    }
}
