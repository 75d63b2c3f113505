namespace JsonDataClass
{
    /// <summary>
    /// A location entry of a login or a location list; no member of it is read here.
    /// </summary>
    public class JsonLocation
    {
    }
}
