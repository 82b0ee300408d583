/*
 * Agent task carrying a string of bytes for a port writer driver, plus a flag saying whether to
 * wait for completion.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PortWriterDriverTask")]
  public class PortWriterDriverTask : AgentTask
  {
    private string byteStream;

    [HasDefaultValue]
    private bool waitForCompletion;

    protected PortWriterDriverTask()
    { 
    }

    /// <summary>
    /// waitForCompletion stays false unless set afterwards.
    /// </summary>
    public PortWriterDriverTask(bool success, Guid? id, Guid? deviceId, string byteStream) : base(success, id, deviceId)
    {
      this.byteStream = byteStream;
    }

    public string ByteStream
    {
      get { return byteStream; }
      set { byteStream = value; }
    }

    public bool WaitForCompletion
    {
      get { return waitForCompletion; }
      set { waitForCompletion = value; }
    }
  }
}
