namespace Pelsara.Mirage.Client.Tasks
{
	/// <summary>
	/// Told each frame while a rotation animation turns it.
	/// </summary>
	public interface IOnRotationChanged
	{
		void OnRotationChanged();
	}
}
