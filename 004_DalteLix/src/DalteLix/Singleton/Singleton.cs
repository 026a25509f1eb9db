namespace DalteLix.Singleton
{
    /// <summary>
    /// One plain object of its kind for the run, made on first use.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T instance => _instance ??= new T();
    }
}
