namespace XLog
{
    /// <summary>
    /// Writes to the engine log, each line tagged with the logger's name.
    /// </summary>
    public class Logger
    {
        private readonly string _name;

        public Logger(string name)
        {
            _name = name;
        }

        public void Error(string message)
        {
            UnityEngine.Debug.LogError($"[{_name}] {message}");
        }
    }
}
