/*
 * Persists one settings object of type T as a JSON file in the current user's application-data
 * folder. The constructor fixes the path once, LoadSettings reads and deserializes that file, and
 * SaveSettings serializes the object and overwrites the file.
 */
using System.Text.Json;

namespace IxnoTec.Core.Services
{
    public class SettingsManager<T> where T : class
    {
        private readonly string _filePath;

        public SettingsManager(string fileName)
        {
            _filePath = GetLocalFilePath(fileName);
        }

        private string GetLocalFilePath(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), fileName);
        }

        /// <summary>
        /// Returns null when the file does not exist; trailing commas in the JSON are accepted.
        /// </summary>
        public T LoadSettings()
        {
            if (File.Exists(_filePath))
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(_filePath), new JsonSerializerOptions { AllowTrailingCommas = true });
            }

            return null;
        }

        public void SaveSettings(T settings)
        {
            var json = JsonSerializer.Serialize(settings);
            try
            {
                File.WriteAllText(_filePath, json);
            }
            catch (FileNotFoundException)
            {
                using (File.Create(_filePath))
                    File.WriteAllText(_filePath, json);
            }
        }
    }
}
