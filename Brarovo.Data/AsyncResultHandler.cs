/*
 * Callback that takes any number of result values as an object array.
 */
namespace Brarovo.Data {
    public delegate void AsyncResultHandler(params object[] values);
}
