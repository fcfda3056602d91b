/*
 * Default result type of ControllerWithResultBase: carries the controller it came from.
 */
namespace Infra.Controllers.Core
{
    public class ControllerResultBase
    {
        public ControllerBase Controller { get; }

        public ControllerResultBase(ControllerBase controller)
        {
            Controller = controller;
        }
    }
}
