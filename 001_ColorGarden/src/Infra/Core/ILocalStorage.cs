namespace Infra.Core
{
    /// <summary>
    /// Values kept on the device between launches, keyed by name or by their type's name.
    /// A missing key reads as default(T).
    /// </summary>
    public interface ILocalStorage
    {
        T GetData<T>();

        T GetData<T>(string key);

        void SetData<T>(T value);

        void SetData<T>(string key, T value);
    }
}
