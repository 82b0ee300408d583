/*
 * Abstract base for deletion methods: a string id, a name and a flag saying whether deletion
 * writes the entry off. OrderEntry refers to one through DelMethod, and the subclasses only
 * forward these three values.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderDeletionMethod")]
public abstract class OrderDeletionMethod
{
    private string id;
    private string name;
    private bool shouldWriteoff;

    protected OrderDeletionMethod()
    {
    }

    protected OrderDeletionMethod(string id, string name, bool shouldWriteoff)
    {
      this.id = id;
      this.name = name;
      this.shouldWriteoff = shouldWriteoff;
    }

    public string Id
    {
      get => this.id;
      set => this.id = value;
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public bool ShouldWriteoff
    {
      get => this.shouldWriteoff;
      set => this.shouldWriteoff = value;
    }
}
