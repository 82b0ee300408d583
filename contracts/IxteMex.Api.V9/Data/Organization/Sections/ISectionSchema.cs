namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ISectionSchema
    {
    }
}
