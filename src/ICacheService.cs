namespace Ellelor.Halide
{
    /// <summary>
    /// The cache that Http.StaticFile is handed. The calling application supplies the implementation.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// Returns true when the cache holds a value for the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool Exists(string key);


        /// <summary>
        /// Returns the cached value for the key as a T.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        T Value<T>(string key);


        /// <summary>
        /// Stores a value under the key with no expiry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void AddPermanent(string key, object value);
    }
}
