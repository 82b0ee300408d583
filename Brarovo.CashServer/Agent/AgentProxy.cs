/*
 * Runs the agent in a separate process and relays calls and events between it and the cash server.
 * Init starts an out-of-process host and subscribes to the host service's load and crash events.
 * It then loads and starts the agent, and a later load event for the same host repeats that
 * sequence. IAgentHost calls go to the hosted object, and its responses are raised again as
 * OnAgentResponse.
 */
using System;
using System.Diagnostics;
using System.IO;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Agent
{
  public sealed class AgentProxy : MarshalByRefObject, IAgentHost, IDisposable, IInitable
  {
    private IOutOfProcHostsService outOfProcHostsService;

    private IConfigService configService;

    private const string AgentAssemblyName = "Brarovo.CashServer.Agent.dll";
    private const string AgentHostName = "Brarovo.CashServer.Agent.AgentHost";
    private bool inited;

    private IOutOfProcHost outOfProcHost;

    [NotNull]
    private readonly log4net.ILog log;

    public event EventHandler OnAgentCrashed;

    public AgentProxy(
      [NotNull] IOutOfProcHostsService outOfProcHostsService,
      [NotNull] IConfigService configService)
    {
      this.outOfProcHostsService = outOfProcHostsService;
      this.configService = configService;
      log = LogFactory.Instance.GetLogger(typeof(AgentProxy));
    }

    private IAgentHost AgentHost
    {
      get
      {
        // Usable only after LoadObject has run on outOfProcHost; before Init, or after Dispose
        // sets the host to null, this throws.
        return (IAgentHost)outOfProcHost.HostedObject;
      }
    }

    /// <summary>
    /// Returning null gives this remoted object an unlimited lease, so the remoting lease never
    /// expires its proxy.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }

    private void OnProxyCrashed(object sender, ProxyEventArgs args)
    {
      // The host service raises these events for every proxy it manages, so only events for this
      // instance's host are handled.
      if (args.Proxy != outOfProcHost)
        return;
      var onAgentCrashed = OnAgentCrashed;
      if (onAgentCrashed == null)
        return;
      onAgentCrashed(this, EventArgs.Empty);
    }

    private void OnProxyLoad(object sender, ProxyEventArgs args)
    {
      if (args.Proxy != outOfProcHost)
        return;
      LoadAndStartAgent(outOfProcHost);
    }

    /// <summary>
    /// The steps run in a fixed order: load the object, attach the response handler, then Init,
    /// home path, the agent id from the cash server config, and finally Start. OnAgentStarted is
    /// raised only if every step returns without throwing.
    /// </summary>
    private void LoadAndStartAgent(IOutOfProcHost host)
    {
      var stopwatch = Stopwatch.StartNew();

      var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AgentAssemblyName);
      log.DebugFormat("Load agent '{0}' from assembly '{1}'", AgentHostName, path);

      host.LoadObject(path, AgentHostName);
      // Each load attaches this handler to the newly loaded object, so a reloaded agent's
      // responses still reach OnAgentResponse.
      AgentHost.OnAgentResponse += OnProxyResponse;

      log.Debug("Init agent");
      AgentHost.Init();

      log.Debug("Set agent home path: " + HomePathHelper.HomePath);
      AgentHost.SetHomePath(HomePathHelper.HomePath);

      log.Debug("Set agent id: " + configService.CashServerConfig.AgentId.ToString());
      AgentHost.SetAgentId(configService.CashServerConfig.AgentId);

      log.Debug("Start agent");
      AgentHost.Start();

      stopwatch.Stop();
      log.DebugFormat("Agent started at {0}ms", stopwatch.ElapsedMilliseconds);

      FireAgentStarted();
    }

    private void FireAgentStarted()
    {
      EventHandler onAgentStarted = OnAgentStarted;
      if (onAgentStarted == null)
        return;
      // Subscribers get null event args here, while the crash event passes EventArgs.Empty.
      onAgentStarted(this, null);
    }

    #region IInitable Members

    public void Init()
    {
      OutOfProcHostParams hostParams = new OutOfProcHostParams("agent.log")
      {
        ThrowUnhandledExceptionOnLoadingError = true
      };
      outOfProcHost = outOfProcHostsService.StartNew(hostParams);
      outOfProcHostsService.ProxyLoad += OnProxyLoad;
      outOfProcHostsService.ProxyCrashed += OnProxyCrashed;
      // inited is set before the first load, so Dispose still unsubscribes if LoadAndStartAgent
      // throws.
      inited = true;
      LoadAndStartAgent(outOfProcHost);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      if (!inited)
        return;
      outOfProcHostsService.ProxyLoad -= OnProxyLoad;
      outOfProcHostsService.ProxyCrashed -= OnProxyCrashed;
      // A second Dispose call removes the handlers again and skips the host, which is already
      // null.
      if (outOfProcHost == null)
        return;
      outOfProcHost.Dispose();
      outOfProcHost = null;
    }

    #endregion
    #region IAgentHost Members

    public void SetAgentId(Guid agentId)
    {
      AgentHost.SetAgentId(agentId);
    }

    public void SetHomePath(string homePath)
    {
      AgentHost.SetHomePath(homePath);
    }

    public void Start()
    {
      AgentHost.Start();
    }

    public void PutAgentRequest(string message)
    {
      AgentHost.PutAgentRequest(message);
    }

    public event EventHandler<EventArgs<string>> OnAgentResponse;

    public event EventHandler OnAgentStarted;

    #endregion

    public void OnProxyResponse(object sender, EventArgs<string> response)
    {
      EventHandler<EventArgs<string>> onAgentResponse = OnAgentResponse;
      if (onAgentResponse == null)
        return;
      onAgentResponse(this, response);
    }
  }
}
