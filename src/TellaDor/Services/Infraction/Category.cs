namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// What an infraction puts at risk.
    /// </summary>
    public enum Category
    {
        Security,
        Efficiency,
        Other
    }
}
