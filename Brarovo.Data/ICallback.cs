namespace Brarovo.Data
{
    /// <summary>
    /// The handler an agent message passes its result to: Completed with a result of the type it
    /// waits for, Failed with the error otherwise.
    /// </summary>
    public interface ICallback<in T>
    {
        void Completed(T result);

        void Failed(AgentErrorResult error);
    }
}
