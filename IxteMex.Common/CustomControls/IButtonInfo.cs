/*
 * Caption contract shared by ButtonInfo and ToggleButtonInfo.
 */
namespace IxteMex.Common.CustomControls
{
    public interface IButtonInfo
    {
        string Caption { get; }
    }
}
