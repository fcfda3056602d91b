/*
 * Synchronous counterpart that returns the advertising identifier directly as a string.
 */
namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProviderService
    {
        string GetAdvertisingId();
    }
}
