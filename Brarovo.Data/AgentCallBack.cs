namespace Brarovo.Data
{
    /// <summary>
    /// Called with the agent's result once the task it was queued with has completed.
    /// </summary>
    public delegate void AgentCallBack(AgentPostResult agentResult);
}
