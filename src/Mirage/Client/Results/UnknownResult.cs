/*
 * Empty result type with no data and no serialized-type attribute.
 */
namespace Pelsara.Mirage.Client.Results {
    public class UnknownResult : GameResult {}
}
