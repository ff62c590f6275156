namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// One committed infraction; its text is localized under its id.
    /// </summary>
    public class InfractionEventData
    {
        public InfractionId Id { get; }
        public Category Category { get; }
        public string LocutionKey => Id.ToString();

        public InfractionEventData(InfractionId id, Category category)
        {
            Id = id;
            Category = category;
        }
    }
}
