/*
 * Runs friend flows between the signed-in client and peer connections named bob and carol. Each
 * peer sends numbered messages to the test server and reads the next message with a given number.
 * Entries are read from the registered FriendsService and checked for each peer's status and
 * availability. Requests and accepts wait for the server through RunUntil, while refusals, cancels
 * and unfriending are checked at once.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Xunit;

/// <summary>
/// The rules of the friends service, with alice signed in, following her friends as the main
/// menu has her do, and other players online.
/// </summary>
public class FriendRuleTests : JobTestBase
{
    /// <summary>
    /// The popup's second button, used to refuse a challenge.
    /// </summary>
    private const string Reject = Popup + "button2/TextButton(Clone)/button";

    /// <summary>
    /// Each run starts without the match models of an earlier run.
    /// </summary>
    public FriendRuleTests()
    {
        ClientModel.ClearAll();
    }

    private static FriendsService Friends { get { return Service<FriendsService>.Instance; } }

    private static string Alice { get { return Service<UserDataService>.Instance.UserData.UserID; } }

    [Fact]
    public void ARequestStaysARequestUntilTheServerAnswersWhileRefusalsAndCancelsLeaveAtOnce()
    {
        SignInFollowing();
        using var bob = new Peer(port, "bob");
        using var carol = new Peer(port, "carol");
        AskAlice(bob, carol);
        Assert.Equal(FriendListStatus.Request, Entry(bob.Uid).ListStatus);

        Friends.RespondToRequest(bob.Uid, true);
        // Right after accepting, the entry is still a request; it turns accepted only within the
        // following 10 seconds of running.
        Assert.Equal(FriendListStatus.Request, Entry(bob.Uid).ListStatus);
        Assert.True(host.RunUntil(() => Entry(bob.Uid).ListStatus == FriendListStatus.Accepted, 10));

        Friends.RespondToRequest(carol.Uid, false);
        // Refusing removes carol's entry at once, and she receives message 334 with accepted set
        // to false.
        Assert.Null(Entry(carol.Uid));
        Assert.False((bool)carol.Next(334, host.Step)["accepted"]);

        Service<MultiplayerService>.Instance.SendFriendRequest(carol.Uid);
        Assert.True(host.RunUntil(() => Entry(carol.Uid)?.ListStatus == FriendListStatus.Pending, 10));
        // Cancelling carol's pending request and unfriending bob empty the list before any step
        // runs, and each peer then gets message 337 from alice.
        Friends.CancelFriendRequest(carol.Uid);
        Friends.UnfriendFriend(bob.Uid);
        Assert.Empty(Friends.Friends);
        Assert.Equal(Alice, (string)carol.Next(337, host.Step)["from"]);
        Assert.Equal(Alice, (string)bob.Next(337, host.Step)["from"]);
    }

    [Fact]
    public void AReceivedChallengeIsRefusedWithItsToken()
    {
        SignInFollowing();
        using var bob = new Peer(port, "bob");
        // bob first sends message 130 with active set to true, then becomes alice's friend before
        // he challenges her.
        bob.Send(130, new JsonObject { ["active"] = true });
        AskAlice(bob);
        Friends.RespondToRequest(bob.Uid, true);
        Assert.True(host.RunUntil(() => Entry(bob.Uid).ListStatus == FriendListStatus.Accepted, 10));

        bob.Send(140, new JsonObject { ["uid"] = Alice, ["deckId"] = "deck-1", ["mode"] = "lvl1" });
        Assert.True(PopupSays(bob.Name + " challenges you to a match with level 1 cards."));
        host.Execute("click " + Reject);
        // Refusing answers bob with message 341, naming alice as the sender and with cancel set to
        // false.
        var answer = bob.Next(341, host.Step);
        Assert.Equal((Alice, false), ((string)answer["from"], (bool)answer["cancel"]));
    }

    [Fact]
    public void OfflineFriendsAreListedByName()
    {
        SignInFollowing();
        using var bob = new Peer(port, "bob");
        using var carol = new Peer(port, "carol");
        AskAlice(bob, carol);
        Friends.RespondToRequest(bob.Uid, true);
        Friends.RespondToRequest(carol.Uid, true);
        // Closing both peers' connections must turn both friends offline, while they stay accepted
        // and are listed by name in the order bob, carol.
        bob.Dispose();
        carol.Dispose();
        Assert.True(host.RunUntil(() => Friends.Friends.All(f => f.ListStatus == FriendListStatus.Accepted && f.AvailabilityStatus == FriendAvaiabilityStatus.Offline), 10));
        Assert.Equal(new[] { bob.Name, carol.Name }, Friends.Friends.Select(f => f.Name));
    }

    /// <summary>
    /// Each peer asks alice to be friends; returns once all the requests are listed.
    /// </summary>
    private void AskAlice(params Peer[] peers)
    {
        foreach (Peer peer in peers)
            peer.Send(133, new JsonObject { ["uid"] = Alice });
        Assert.True(host.RunUntil(() => peers.All(p => Entry(p.Uid) != null), 10));
    }

    /// <summary>
    /// As the main menu does once the welcome gift is shown.
    /// </summary>
    private void SignInFollowing()
    {
        SignInPastGift();
        Friends.SetFriendUpdatesEnabled(true);
    }

    private static IFriendData Entry(string uid)
    {
        // Gives null when no friend entry has that id, which the tests use to check that an entry
        // was removed.
        return Friends.Friends.FirstOrDefault(f => f.UserId == uid);
    }
}
