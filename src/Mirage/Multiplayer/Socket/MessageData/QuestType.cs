/*
 * Quest kinds; EMPTY is -1, and the codes skip 0 and 1.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public enum QuestType
    {
        EMPTY = -1,
        UNIQUE = 2,
        SHORT = 3,
        DEFAULT = 4,
        LONG = 5
    }
}
