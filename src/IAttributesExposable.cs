/// <summary>
/// An object whose attributes are shown to the exercise editor.
/// </summary>
public interface IAttributesExposable
{
}
