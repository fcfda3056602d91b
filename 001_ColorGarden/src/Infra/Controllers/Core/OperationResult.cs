namespace Infra.Controllers.Core
{
    /// <summary>
    /// What a child controller ended with: IsCompleted is false when it was stopped without
    /// completing, and Result is then default.
    /// </summary>
    public class OperationResult<T>
    {
        public bool IsCompleted { get; }

        public T Result { get; }

        public OperationResult()
        { }

        public OperationResult(T result)
        {
            IsCompleted = true;
            Result = result;
        }
    }
}
