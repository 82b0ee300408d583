namespace IxteMex.Api.Data.Common
{
    public class ChangedStopListItemsDto
    {
        public ChangedStopListItemsDto(int revision, object revision1, object revisionTo)
        {
            Revision = revision;
            Revision1 = revision1;
            RevisionTo = revisionTo;
        }

        public int Revision { get; set; }

        public object Revision1 { get; set; }

        public object RevisionTo { get; set; }
    }
}
