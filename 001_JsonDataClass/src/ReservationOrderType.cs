/*
 * Reservation order kinds; Auto is 0 and so is the default.
 */
namespace JsonDataClass
{
    public enum ReservationOrderType
    {
        Auto,
        Manual
    }
}
