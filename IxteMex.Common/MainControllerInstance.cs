using Unity;
using Brarovo.Framework.Common;

namespace IxteMex.Common
{
    /// <summary>
    /// Предоставляет экземпляр <see cref="IMainController"/>, возвращаемый DI контейнером.
    /// </summary>
	public static class MainControllerInstance
	{
	    /// <summary>
	    /// Возвращает <see cref="IMainController"/> из DI контейнера.
	    /// </summary>
        public static IMainController Instance => UnityHelper.GetFactoryContainer().Resolve<IMainController>();
    }
}
