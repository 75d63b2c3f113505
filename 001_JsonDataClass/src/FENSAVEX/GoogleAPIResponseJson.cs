/*
 * Nested shape Results, Geometry, Location taken from a Google geocoding reply; it keeps only
 * Status and each result's latitude and longitude.
 */
namespace JsonDataClass.FENSAVEX
{
    public class GoogleAPIResponseJson
    {
        public string Status { get; set; }
        public Result[] Results { get; set; }
    }

    public class Result
    {
        public Geometry Geometry { get; set; }
    }

    public class Geometry
    {
        public Location Location { get; set; }
    }

    public class Location
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
