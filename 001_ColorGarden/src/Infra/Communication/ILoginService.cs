using System.Threading.Tasks;

namespace Infra.Communication
{
    public interface ILoginService
    {
        /// <summary>
        /// Opens a new user session; true on success.
        /// </summary>
        Task<bool> Authenticate();
    }
}
