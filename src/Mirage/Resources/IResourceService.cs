/*
 * Resource ledger contract: set up from server startup data, then read or update amounts by string
 * id or by Resource subtype, tagging each update as earned or bought.
 */
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Resources
{
    public interface IResourceService
    {
        void Initialize(ServerStartupData startupData);
        Resource GetResource(string resourceId);
        TResource GetResource<TResource>() where TResource : Resource;
        int GetAmount(string resourceId);
        int GetAmount<TResource>() where TResource : Resource;
        void UpdateResource(string resourceId, int newAmount, ReceiveType transactionType);
        void UpdateResource<TResource>(int newAmount, ReceiveType transactionType) where TResource : Resource;
    }
}
