/*
 * Pairs a bool applicability test with a bool-returning Execute, both taking the same stop-list
 * update DTO.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public interface IStopListUpdateStrategy
    {
        bool IsApplicable(StopListUpdateDto stopListUpdateDto);
        bool Execute(StopListUpdateDto stopListUpdateDto);
    }
}
