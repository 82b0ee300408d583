// Stand-in for BLToolkit.Reflection.IObjectFactory: builds the objects a mapper fills.
namespace BLToolkit.Reflection
{
    public interface IObjectFactory
    {
        object CreateInstance(TypeAccessor typeAccessor, InitContext context);
    }
}
