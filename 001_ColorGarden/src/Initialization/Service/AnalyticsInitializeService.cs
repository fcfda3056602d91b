/*
 * Gives the analytics manager the list of map IDs at construction, then starts it during service
 * initialization. Because construction comes first, the IDs are in place before Init runs.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.BELBEREL_Engine.Scripts.Data;
using Infra.Core;

namespace ColorGarden.Initialization.Service
{
    public class AnalyticsInitializeService : IService
    {
        public AnalyticsInitializeService(GameData mapsGameData)
        {
            AnalyticsManager.IdMaps = mapsGameData.maps.Select(x => x.id).ToList();
        }
        
        public Task Initialize(CancellationToken stopToken)
        {
            AnalyticsManager.Init();
            return Task.CompletedTask;
        }
    }
}
