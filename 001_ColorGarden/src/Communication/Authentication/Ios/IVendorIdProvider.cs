/*
 * Contract for reading the iOS vendor identifier as a plain string.
 */
namespace ColorGarden.Communication.Authentication.Ios
{
    public interface IVendorIdProvider
    {
        string GetVendorIdentifier();
    }
}
