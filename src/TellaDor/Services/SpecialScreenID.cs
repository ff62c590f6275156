namespace TellaDor.Services
{
    /// <summary>
    /// The special screens shown over the simulation.
    /// </summary>
    public enum SpecialScreenID
    {
        Video,
        Gif,
        Results
    }
}
