namespace JsonDataClass.ALVEZO
{
    /// <summary>
    /// One detail line of an item master; no member of it is read here.
    /// </summary>
    public class JsonAlvezoItemMasterDetail
    {
    }
}
