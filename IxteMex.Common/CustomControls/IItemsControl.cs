using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxteMex.Common.CustomControls
{
    /// <summary>
    /// Интерфейс для свойства "ItemsControl" объекта "ItemsControl"
    /// </summary>
    /// <remarks>
    /// Будет использоваться для расширения классов свойством через Exatend
    /// </remarks>
    public interface IItemsControl
    {
        /// <summary>
        /// Settable so the host panel can be assigned once it has been created from the items panel
        /// template.
        /// </summary>
        Panel ItemsHostPanel { get; set; }

        /// <summary>
        /// Maps between data items and the containers generated for them.
        /// </summary>
        IItemContainerGenerator ItemContainerGenerator { get; }
    }
}
