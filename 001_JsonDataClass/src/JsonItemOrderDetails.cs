namespace JsonDataClass
{
    /// <summary>
    /// One line of an item order; no member of it is read here.
    /// </summary>
    public class JsonItemOrderDetails
    {
    }
}
