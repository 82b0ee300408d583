/*
 * Treats only the FastFood routine as instant service; every other routine value yields false.
 */
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class CashServerRoutineExtensions
    {
        public static bool IsInstantService(this CashServerRoutine routine)
        {
            return routine == CashServerRoutine.FastFood;
        }
    }
}
