/*
 * Cancel is zero, so an unset result reads as Cancel.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public enum DateTimeEditDialogResultType
    {
        Cancel,
        Ok,
        AdditionalButton
    }
}
