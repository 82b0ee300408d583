using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks the devices that can serve as a cash drawer (cash drawer devices and cash registers).
    /// </summary>
    [DataClass("ICashDrawerCommonTask")]
    public interface ICashDrawerCommonTask
    {
    }
}
