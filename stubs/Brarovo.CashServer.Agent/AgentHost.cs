// Stand-in for the device agent (Brarovo.CashServer.Agent.dll, type AgentHost), the program that
// drives fiscal registers, printers, scales and drawers, which is not rebuilt. Loaded by the cash
// server's AgentProxy into its out-of-process host, it takes the agent tasks as the library's XML
// (the task classes of Brarovo.Data and Services.Data.AgentTasks) one after another and answers each
// through OnAgentResponse as an emulated device would: the devices are those the cash server sets
// (SetDeviceListTask), kept in Agent/devices.xml under the home path as an agent keeps its setup between
// starts, started and stopped by its messages; printed text, cheques and reports go to
// Agent/<device id>.txt under the home path; a register counts its documents, sales and cash from
// the tasks it was sent (an X report prints the counts, a Z report also closes the session). A task
// for a device it does not have, or of a kind it does not emulate, gets an AgentErrorResult.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using log4net;
using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;

namespace Brarovo.CashServer.Agent
{
    public sealed class AgentHost : MarshalByRefObject, IAgentHost
    {
        /// <summary>The error code of a task sent to a device that is not running (AgentTaskExecuteHelper then starts an autorun device).</summary>
        private const int ErrorBadStateCode = -103;

        private sealed class Device
        {
            public AgentDeviceItem Item;
            public DeviceStateCode State;
            public int Session = 1, Documents;
            public decimal Cash, Sales, Returns, PaidIn, PaidOut;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(AgentHost));
        private readonly BlockingCollection<string> requests = new BlockingCollection<string>();
        private readonly Dictionary<Guid, Device> devices = new Dictionary<Guid, Device>();
        private Guid agentId;
        private string homePath;

        public event EventHandler<EventArgs<string>> OnAgentResponse;

        public override object InitializeLifetimeService() => null;

        public void Init()
        {
            EntitiesRegistry.RegisterClasses();
            CashServerEntityRegister.RegisterCashServerEntities();
        }

        public void SetAgentId(Guid agentId) => this.agentId = agentId;

        public void SetHomePath(string homePath) => this.homePath = homePath;

        private string DevicesFile => Path.Combine(homePath, "Agent", "devices.xml");

        public void Start()
        {
            if (File.Exists(DevicesFile))
                Execute(Read(File.ReadAllText(DevicesFile)));
            new Thread(() =>
            {
                foreach (var request in requests.GetConsumingEnumerable())
                    Answer(request);
            }) { IsBackground = true, Name = "Agent" }.Start();
            Log.Info("Agent " + agentId + " started");
        }

        public void PutAgentRequest(string message) => requests.Add(message);

        public void Dispose() => requests.CompleteAdding();

        private void Answer(string request)
        {
            try
            {
                var task = Read(request);
                AgentPostResult result;
                try
                {
                    result = Execute(task);
                }
                catch (Exception ex)
                {
                    Log.Error("Task failed: " + request, ex);
                    result = Error(task, ex.Message, 0);
                }
                result.TaskId = task.Id;
                if (task is AgentTasks.SetDeviceListTask && result.Success)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(DevicesFile));
                    File.WriteAllText(DevicesFile, request);
                }
                var response = new StringBuilder();
                using (var writer = XmlWriter.Create(response, new XmlWriterSettings { CheckCharacters = false, OmitXmlDeclaration = true }))
                    Serializer.SerializeToDocument<object>(result, writer, result.GetType().Name);
                Log.Debug("Answer " + task.GetType().Name + ": " + response);
                OnAgentResponse?.Invoke(this, new EventArgs<string>(response.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error("Can not answer the agent request " + request, ex);
            }
        }

        private static AgentMessage Read(string request)
        {
            using (var reader = XmlReader.Create(new StringReader(request), new XmlReaderSettings { CheckCharacters = false }))
                return (AgentMessage)Serializer.Deserialize(typeof(AgentMessage), reader, new DeserializationContext(), true);
        }

        private AgentPostResult Execute(AgentMessage task)
        {
            if (task is GetDeviceListTask)
            {
                var info = new AgentInfo(CultureInfo.InstalledUICulture.Name) { AgentId = agentId, Success = true };
                info.AgentDevices.AddRange(devices.Values.Select(d => new AgentDeviceInfo(d.Item.Id, d.Item.Model, d.State.ToString(), d.State.ToString(), (int)d.State, d.Item.Settings)));
                return info;
            }
            if (task is AgentTasks.SetDeviceListTask setDevices)
            {
                devices.Clear();
                foreach (var item in setDevices.Devices)
                    devices[item.Id] = new Device { Item = item, State = item.Settings?.Autorun == true ? DeviceStateCode.Running : DeviceStateCode.Stopped };
                Log.Info("Devices set: " + string.Join(", ", devices.Values.Select(d => d.Item.Model + " " + d.Item.Id)));
                return new AgentOkResult(agentId, 0, null, task.Id, true, null, false);
            }

            if (!devices.TryGetValue(task.DeviceId ?? Guid.Empty, out var device))
                return Error(task, "No device " + task.DeviceId + " on this agent", 0);
            if (task is AgentMsgStart || task is AgentMsgStop || task is AgentMsgPause || task is AgentMsgResume)
            {
                device.State = task is AgentMsgStart || task is AgentMsgResume ? DeviceStateCode.Running
                    : task is AgentMsgPause ? DeviceStateCode.Paused : DeviceStateCode.Stopped;
                return new AgentOkDeviceResult(agentId, 0, null, task.Id, true, null, false, device.Item.Id);
            }
            if (device.State != DeviceStateCode.Running)
                return Error(task, "Device " + device.Item.Id + " is " + device.State, ErrorBadStateCode);

            var text = task is PrintTextTask print ? print.Text
                : task is AgentTasks.PrintTextTask agentPrint ? agentPrint.Text
                : null;
            if (text != null)
            {
                Print(device, text);
                return new AgentPrintOkResult(agentId, 0, null, task.Id, true, null, false, device.Item.Settings?.FriendlyName);
            }
            if (device.Item.Settings?.JavaDevice != DeviceType.CASH_REGISTER.DeviceTypeName)
                return Error(task, "Device " + device.Item.Id + " can not do " + task.GetType().Name, 0);

            switch (task)
            {
                case ChequeTask cheque:
                    var sign = cheque.Storno ? -1 : 1;
                    var lines = cheque.Sales.Select(s => $"{s.Name}  {s.Amount:0.###} x {s.Price:0.00} = {s.Sum:0.00}")
                        .Concat(new[] { $"TOTAL {cheque.ResultSum:0.00}", $"CASH {cheque.CashPayment:0.00}" });
                    device.Cash += sign * cheque.CashPayment;
                    if (cheque.Storno)
                        device.Returns += cheque.ResultSum;
                    else
                        device.Sales += cheque.ResultSum;
                    return Document(task, device, cheque.Storno ? "RETURN CHEQUE" : "CHEQUE", lines);
                case AgentTasks.PayInTask payIn:
                    device.Cash += payIn.Sum;
                    device.PaidIn += payIn.Sum;
                    return Document(task, device, "PAY-IN", new[] { $"SUM {payIn.Sum:0.00}" });
                case AgentTasks.PayOutTask payOut:
                    if (payOut.Sum > device.Cash)
                        return Error(task, $"Cash {device.Cash:0.00} is less than {payOut.Sum:0.00}", 0);
                    device.Cash -= payOut.Sum;
                    device.PaidOut += payOut.Sum;
                    return Document(task, device, "PAY-OUT", new[] { $"SUM {payOut.Sum:0.00}" });
                case XReportTask _:
                case AgentTasks.XReportTask _:
                    return Document(task, device, "X REPORT", Totals(device));
                case ZReportTask _:
                case AgentTasks.ZReportTask _:
                    var result = Document(task, device, "Z REPORT", Totals(device));
                    device.Session++;
                    device.Sales = device.Returns = device.PaidIn = device.PaidOut = 0;
                    return result;
                default:
                    return Error(task, "Unsupported command " + task.GetType().Name, 0);
            }
        }

        private static IEnumerable<string> Totals(Device device) => new[]
        {
            $"SALES {device.Sales:0.00}", $"RETURNS {device.Returns:0.00}", $"PAY-IN {device.PaidIn:0.00}",
            $"PAY-OUT {device.PaidOut:0.00}", $"CASH {device.Cash:0.00}"
        };

        private AgentPostResult Document(AgentMessage task, Device device, string title, IEnumerable<string> lines)
        {
            device.Documents++;
            var cashier = (task as CashRegisterTask)?.CashierName;
            Print(device, string.Join(Environment.NewLine, new[] { $"{title} #{device.Documents} SESSION {device.Session} {DateTime.Now:yyyy-MM-dd HH:mm:ss} {cashier}" }.Concat(lines)));
            return new CashRegisterResult
            {
                AgentId = agentId, Success = true, DeviceId = device.Item.Id, CashSum = device.Cash, HaveCashSum = true,
                Session = device.Session, HaveSession = true,
                DocumentNumber = device.Documents.ToString(CultureInfo.InvariantCulture), HaveDocument = true
            };
        }

        private void Print(Device device, string text)
        {
            var folder = Path.Combine(homePath, "Agent");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, device.Item.Id + ".txt"), text + Environment.NewLine + Environment.NewLine);
            Log.Info("Printed on " + device.Item.Id);
        }

        private AgentErrorResult Error(AgentMessage task, string message, int code)
        {
            Log.Warn(message);
            return new AgentErrorResult(agentId, 0, null, task.Id, false, message, 0, code, message);
        }
    }
}
