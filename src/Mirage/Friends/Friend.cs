/*
 * Mutable friend record that FriendsService stores and hands out through IFriendData.
 */
namespace Pelsara.Mirage.Friends
{
	public class Friend: IFriendData
	{
		public string UserId { get; set; }
		public string Name { get; set; }
		public int Level { get; set; }
		public FriendAvaiabilityStatus AvailabilityStatus { get; set; }
		public FriendListStatus ListStatus { get; set; }
	}
}
