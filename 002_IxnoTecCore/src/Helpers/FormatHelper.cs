/*
 * Removes trailing zeros from a decimal by dividing by one written with scale 28, so 1.500m
 * becomes 1.5m.
 */
using System.Text.Json;

namespace IxnoTec.Core.Helpers
{
    public static class FormatHelper
    {
        public static decimal Normalize(this decimal value)
        {
            return value / 1.0000000000000000000000000000m;
        }
    }
}
