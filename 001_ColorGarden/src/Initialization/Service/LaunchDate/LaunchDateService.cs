/*
 * Records the first launch time in local storage and exposes it afterwards. A stored value equal
 * to DateTime's default is treated as not yet recorded. The current local time is then written
 * once, and later runs keep it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Infra.Core;

namespace ColorGarden.Initialization.Service.LaunchDate
{
    public class LaunchDateService : ILaunchDateService, IService
    {
        private const string FirstLaunchDateKey = "FirstLaunchDate";
        private readonly ILocalStorage _localStorage;
        
        public DateTime FirstLaunchDate => _localStorage.GetData<DateTime>(FirstLaunchDateKey);

        public LaunchDateService(
            ILocalStorage localStorage)
        {
            _localStorage = localStorage;
        }

        public Task Initialize(CancellationToken stopToken)
        {
            var firstLaunchDate = _localStorage.GetData<DateTime>(FirstLaunchDateKey);
            if (firstLaunchDate == default)
            {
                // DateTime.Now is local time, so the stored value depends on the device's time
                // zone.
                _localStorage.SetData(FirstLaunchDateKey, DateTime.Now);
            }
            
            return Task.CompletedTask;
        }
    }
}
