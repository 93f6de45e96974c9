/*
 * Handler identified by TypeID that reads data from a SocketEvent.
 */
using Obbetro;
namespace Pelsara.Obbetro.Data
{
    public interface IDataHandler
    {
        int TypeID { get; }
        void Read(SocketEvent json);
    }
}
