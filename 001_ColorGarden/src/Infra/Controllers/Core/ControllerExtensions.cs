using System;
using System.Threading.Tasks;

namespace Infra.Controllers.Core
{
    public static class ControllerExtensions
    {
        /// <summary>
        /// Creates TController, adds it as a child of parent, starts it with arg and returns what
        /// it ended with; onCompleted, when given, gets the same result. A stopped parent starts
        /// nothing and gets a result that is not completed.
        /// </summary>
        public static async Task<OperationResult<TResult>> CreateAndAddController<TController, TResult>(
            this ControllerBase parent, object arg = null, Action<OperationResult<TResult>> onCompleted = null)
            where TController : ControllerBase
        {
            var result = new OperationResult<TResult>();
            if (!parent.StopToken.IsCancellationRequested)
            {
                var controller = parent.ControllerFactory.Create<TController>();
                parent.AddChild(controller);
                controller.Start(arg);
                result = await controller.WaitResult<TResult>();
            }
            onCompleted?.Invoke(result);
            return result;
        }
    }
}
