/*
 * Loads, saves and removes login credentials, reporting whether they are or were newly generated.
 */
namespace Pelsara.Pangaea.Client.Authentication
{
	public interface ICredentialsStore
	{
		LoginCredentials GetLoginCredentials(PangaeaSettings settings);
		bool StoreLoginCredentials(LoginCredentials credentials);
		bool IsNewlyGenerated { get; }
		bool WasNewlyGenerated { get; }
		void RemoveStoredCredentials();
	}
}
