/*
 * Key-value storage for int, string, float and object values. Each typed getter takes a fallback
 * default, HasKey checks for a key, Clear removes one key and ClearAll removes every key. Save is
 * a separate call from the setters.
 */
namespace WelbeVel.Utility
{
    public interface ILoadSave
    {
        bool HasKey(string key);
        int GetInt(string key, int defaultValue);
        string GetString(string key, string defaultValue);
        float GetFloat(string key, float defaultValue);

        void SetInt(string key, int value);
        void SetString(string key, string value);
        void SetFloat(string key, float value);

        void SetObject(string key, object Value);
        /// <summary>
        /// The class constraint limits T to reference types, so null is a possible result.
        /// </summary>
        T GetObject<T>(string key) where T : class;
        void ClearAll();
        void Clear(string key);
        void Save();
    }
}
