using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  // Container class for displaying write-off type supply and write-off in user interface
  public sealed class WriteoffTypeInfo
  {
    private readonly string name;
    private readonly WriteoffType writeoffType;

    /// <summary>
    /// The name is not checked, so ToString may return null.
    /// </summary>
    public WriteoffTypeInfo(string name, WriteoffType writeoffType)
    {
      this.name = name;
      this.writeoffType = writeoffType;
    }

    // Name of write-off type supply or write-off
    public string Name
    {
      get { return name; }
    }

    // Kind of write-off type
    public WriteoffType WriteoffType
    {
      get { return writeoffType; }
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
