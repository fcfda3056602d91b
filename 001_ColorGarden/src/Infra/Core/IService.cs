using System.Threading;
using System.Threading.Tasks;

namespace Infra.Core
{
    /// <summary>
    /// A service that is initialized once at startup.
    /// </summary>
    public interface IService
    {
        Task Initialize(CancellationToken stopToken);
    }
}
