/*
 * Empty base type for results the queue plays and groups.
 */
namespace Pelsara.Mirage.Client {
    public abstract class GameResult {
    }
}
