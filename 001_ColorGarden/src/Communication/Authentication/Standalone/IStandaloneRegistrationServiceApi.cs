/*
 * Contract for registering a new standalone account, returning the registration response
 * asynchronously.
 */
using System.Threading.Tasks;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IStandaloneRegistrationServiceApi
    {
        Task<RegistrationResponse> Register();
    }
}
