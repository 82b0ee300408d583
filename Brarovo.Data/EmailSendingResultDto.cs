/*
 * Reports an email send outcome as an IsError flag and error text. A default instance has IsError
 * false and ErrorText null, and nothing keeps the two in step.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EmailSendingResultDto")]
  public class EmailSendingResultDto
  {
    private bool isError;
    private string errorText;

    public EmailSendingResultDto()
    {
    }

    public EmailSendingResultDto( bool isError, string errorText )
    {
      this.isError = isError;
      this.errorText = errorText;
    }

    public bool IsError {
      get { return isError; }
      set { isError = value; }
    }

    public string ErrorText {
      get { return errorText; }
      set { errorText = value; }
    }
  }
}
