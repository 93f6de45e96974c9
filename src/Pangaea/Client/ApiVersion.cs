/*
 * The version text that the server's version route answers with.
 */
namespace Pelsara.Pangaea.Client
{
    public class ApiVersion
    {
        public string version;
    }
}
