/// <summary>
/// The exercise clock under its other name.
/// </summary>
public class JALTALORTimeManager : SMKTimeManager
{
}
