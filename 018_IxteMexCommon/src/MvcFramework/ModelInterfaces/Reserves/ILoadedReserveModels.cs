/*
 * Declares a check for whether a given reserve model is loaded.
 */
using JetBrains.Annotations;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
    public interface ILoadedReserveModels
    {
        bool IsReserveLoaded([NotNull] IReserveModel reserve);
    }
}
