/*
 * Request status codes that mix HTTP values from 400 to 503 with custom ones: 1 to 3 for unknown,
 * cancelled and unparsable, 701 and 702 for connection, and 1001 upward.
 */
namespace Pelsara.Pangaea.Client.Requests
{
    public enum StatusCode
    {
        NONE = 0,
        UNKOWN = 1,
        CANCELLED = 2,
        UNABLE_TO_PARSE = 3,
        BAD_REQUEST = 400,
        NOT_FOUND = 404,
        TIMEOUT = 408,
        INTERNAL_SERVER_ERROR = 500,
        SERVICE_UNAVAILABLE = 503,
        REFUSED_CONNECTION = 701,
        UNRESOLVED_HOST = 702,
        INVALID_PARAMETERS = 1001,
        DATABASE_ERROR = 1100,
        UNKOWN_BUILD_PARAMETERS = 2000
    }
}
