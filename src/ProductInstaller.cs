/// <summary>
/// Base of the installers that bind the services of one product.
/// </summary>
public abstract class ProductInstaller : SMKMonoInstaller
{
}
