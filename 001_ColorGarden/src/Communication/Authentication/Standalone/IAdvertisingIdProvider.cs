/*
 * Contract that returns an advertising identifier asynchronously, as a string task.
 */
using System.Threading.Tasks;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProvider
    {
        Task<string> GetAdvertisingId();
    }
}
