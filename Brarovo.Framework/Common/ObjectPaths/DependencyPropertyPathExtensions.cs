using System.Windows;

namespace Brarovo.Framework.Common.ObjectPaths
{
    /// <summary>
    /// The path form of a dependency property, written on the property (as ReserveModel does).
    /// </summary>
    public static class DependencyPropertyPathExtensions
    {
        public static ObjectPath.LinearPath CreatePath(this DependencyProperty property)
        {
            return ObjectPath.CreatePath(property);
        }
    }
}
