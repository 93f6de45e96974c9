/*
 * Availability modes in message data, with Default as zero.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public enum AvailabilityType
    {
        Default = 0,
        Limited = 1,
        Timespan = 2
    }
}
