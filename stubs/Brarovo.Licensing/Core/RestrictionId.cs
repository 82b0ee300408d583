// Stand-in for Brarovo.Licensing.Core.RestrictionId: the restrictions a licence state reports on.
namespace Brarovo.Licensing.Core
{
    public enum RestrictionId
    {
        RESTAURANTS
    }
}
