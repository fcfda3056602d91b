using System.Collections.Generic;

namespace Infra.Communication
{
    /// <summary>
    /// Request fields by name, built by chaining WithField.
    /// </summary>
    public class UniformRequest
    {
        public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();

        public UniformRequest WithField(string name, object value)
        {
            Fields[name] = value;
            return this;
        }
    }
}
