/*
 * Server error codes in the 2000s; UNKNOWN is zero, the default.
 */
namespace Pelsara.Pangaea.Client.Requests
{
    public enum ErrorCode
    {
        UNKNOWN = 0,
        UNKNOWN_USER = 2020,
        CANNOT_AUTHENTICATE = 2021,
        CANNOT_AUTHENTICATE_STEAM = 2022,
        TOKEN_EXPIRED = 2035,
        OBSOLETE_BUILD = 2036
    }
}
