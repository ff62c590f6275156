/// <summary>
/// Tags a MultiTag can hold.
/// </summary>
public enum Tags
{
    Cone
}
