/*
 * Reports an SMS send outcome as an error flag and text, plus SentByPush and ZeroSmsBalance flags.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("SmsSendingResultDto")]
  public class SmsSendingResultDto
  {
    private bool isError;
    private string errorText;
    private bool sentByPush;
    private bool zeroSmsBalance;

    /// <summary>
    /// All four members start as false or null. The four-argument constructor sets them as given,
    /// with no rule linking IsError to the other flags.
    /// </summary>
    public SmsSendingResultDto() { }

    public SmsSendingResultDto( bool isError, string errorText, bool sentByPush, bool zeroSmsBalance )
    {
      this.isError = isError;
      this.errorText = errorText;
      this.sentByPush = sentByPush;
      this.zeroSmsBalance = zeroSmsBalance;
    }

    public bool IsError {
      get { return isError; }
      set { isError = value; }
    }

    public string ErrorText {
      get { return errorText; }
      set { errorText = value; }
    }

    public bool SentByPush {
      get { return sentByPush; }
      set { sentByPush = value; }
    }

    public bool ZeroSmsBalance {
      get { return zeroSmsBalance; }
      set { zeroSmsBalance = value; }
    }
  }
}
