using Zenject;

namespace Infra.Controllers.Core
{
    /// <summary>
    /// Creates controllers through the container, giving each this factory as an extra argument.
    /// </summary>
    public class ControllerFactory
    {
        private readonly DiContainer _container;

        public ControllerFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create<T>() where T : ControllerBase
        {
            return _container.Instantiate<T>(new object[] { this });
        }
    }
}
