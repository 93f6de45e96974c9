namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// The startup data: its hash goes with the next startup data request.
    /// </summary>
    public partial class MultiplayerService
    {
        public void Initialize(ServerStartupData startupData)
        {
            configHash = startupData.ConfigHash;
            ServerVersion = startupData.ServerVersion;
        }
    }
}
