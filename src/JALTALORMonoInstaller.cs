/// <summary>
/// The installer base under its other name.
/// </summary>
public abstract class JALTALORMonoInstaller : SMKMonoInstaller
{
}
