/*
 * Exposes AppsFlyer conversion data asynchronously and the AppsFlyer identifier synchronously.
 */
using System.Threading.Tasks;
using JellyTools.Appsflyer;

namespace ColorGarden.Initialization.Service
{
    public interface IAppsFlyerService
    {
        Task<AppsflyerConversionData> GetAppsflyerConversionData();
        string GetAppsFlyerId();
    }
}
