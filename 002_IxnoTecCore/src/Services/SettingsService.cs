/*
 * Reads application settings from the MongoDB collection "a_app_settings" into the public
 * AppSettings field. WriteAsync stores that field back and then reloads it, so callers read the
 * field after either call.
 */
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using MongoDB.Driver;

namespace IxnoTec.Core.Services;

public class SettingsService(IMongoDatabase database)
{
    public AppSettings AppSettings;
    private SettingsManager<ApiSettings> _apiSettingsManager;
    private ApiSettings _apiSettings;

    private readonly IMongoDatabase _database = database;

    public async Task LoadAsync()
    {
        var collection = _database.GetCollection<AppSettings>("a_app_settings");
        AppSettings = collection.AsQueryable().FirstOrDefault();
    }

    public async Task WriteAsync()
    {
        var collection = _database.GetCollection<AppSettings>("a_app_settings");
        var first = collection.AsQueryable().FirstOrDefault();
        // An empty collection gets an insert; otherwise the stored document whose Username equals
        // the first document's Username is replaced, with an upsert if that filter matches
        // nothing.
        if(first == null)
            await collection.InsertOneAsync(AppSettings);
        else
            await collection.BulkWriteAsync([
                new ReplaceOneModel<AppSettings>(
                    Builders<AppSettings>.Filter.Where(x => x.Username == first.Username), AppSettings) {
                    IsUpsert = true
                }
            ]);
        await LoadAsync();
    }
}
