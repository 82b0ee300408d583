using System.Windows;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Interaction logic for ViewDictionary.xaml
    /// </summary>
    public partial class ViewDictionary : ResourceDictionary
    {
        /// <summary>
        /// This one derives straight from ResourceDictionary and has no handlers, so it only holds
        /// view resources.
        /// </summary>
        public ViewDictionary()
        {
        }
    }
}
