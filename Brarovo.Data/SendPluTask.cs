using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Передача блюд на весы
  /// </summary>
  [DataClass("SendPluTask")]
  public class SendPluTask : ScaleRegisterTask
  {
    /// <summary>
    /// Null unless assigned; the constructor sets only the two flags.
    /// </summary>
    private List<SendPluItem> items;
    /// <summary>
    /// Очистить буфер блюд на весах
    /// </summary>
    private Boolean resetBuffer;
    /// <summary>
    /// Отправлять всю базу блюд на весы
    /// </summary>
    private Boolean startUpload;

    // Для внутреннего использования
    protected SendPluTask() {}

    public SendPluTask(Boolean success, Guid? id, Guid? deviceId, Boolean resetBuffer, Boolean startUpload)
      : base(success, id, deviceId)
    {
      this.resetBuffer = resetBuffer;
      this.startUpload = startUpload;
    }

    /// <summary>
    /// Блюда и весовые товары
    /// </summary>
    public List<SendPluItem> Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    /// <summary>
    /// Очистить буфер блюд на весах
    /// </summary>
    public Boolean ResetBuffer
    {
      get
      {
        return resetBuffer;
      }
      set
      {
        resetBuffer = value;
      }
    }

    /// <summary>
    /// Отправлять всю базу блюд на весы
    /// </summary>
    public Boolean StartUpload
    {
      get
      {
        return startUpload;
      }
      set
      {
        startUpload = value;
      }
    }
  }
}
