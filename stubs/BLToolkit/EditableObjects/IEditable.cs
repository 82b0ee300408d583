// Stand-in for BLToolkit.EditableObjects.IEditable: an object that keeps its changes until they
// are accepted or rejected.
namespace BLToolkit.EditableObjects
{
    public interface IEditable
    {
        bool IsDirty { get; }

        void AcceptChanges();

        void RejectChanges();
    }
}
