namespace Assets.Core.PersistenceService.Services.Interfaces
{
    internal interface IPersistenceService
    {
        bool HasKey(string key);
        void DeleteKey(string key);
        string GetString(string key);
        void SetString(string key, string value);
        int GetInt(string key, int defaultValue);
        void SetInt(string key, int value);
        /// <summary>
        /// Writes the values set so far to disk.
        /// </summary>
        void Save();
    }
}
