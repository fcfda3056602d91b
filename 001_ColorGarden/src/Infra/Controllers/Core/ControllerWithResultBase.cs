namespace Infra.Controllers.Core
{
    /// <summary>
    /// A controller that ends by completing with a result of type T.
    /// </summary>
    public abstract class ControllerWithResultBase<T> : ControllerBase
    {
        protected ControllerWithResultBase(ControllerFactory controllerFactory)
            : base(controllerFactory)
        { }

        protected void Complete(T result)
        {
            CompleteWith(result);
        }
    }

    public abstract class ControllerWithResultBase : ControllerWithResultBase<ControllerResultBase>
    {
        protected ControllerWithResultBase(ControllerFactory controllerFactory)
            : base(controllerFactory)
        { }
    }
}
