/*
 * Contract for a minimal object-keyed cache with get, put and clear operations.
 */
namespace TSProviders.Odbc {
    interface ICache {
        object Get(object key);

        void Put(object key, object value);

        void Clear();
    }
}
