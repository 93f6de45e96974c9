/*
 * Plays the friend flows between the game and a peer, a second account on a bare socket connection
 * that sends numbered JSON messages and waits for them. It covers finding, adding and removing a
 * friend, and copying and sharing the player's id. It also covers challenges that are rejected,
 * cancelled and accepted into a match, and a friend link opened during start-up that waits for the
 * player info before sending.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.StateMachine.Game;
using Player;
using Xunit;

/// <summary>
/// J20-J22: friends, friend challenges and friend links. Alice plays in the player; bob is a
/// second account online, a bare socket client.
/// </summary>
public class FriendTests : JobTestBase
{
    private const string Friends = "FriendsWindow/";
    /// <summary>
    /// Path of the first row in the friends list; the row's label and button names are appended to
    /// it.
    /// </summary>
    private const string Row = Friends + "mainContent/friendsLayoutGroup/friendsVisualizer(Clone)/";

    [Fact]
    public void J20AliceFindsBobAddsHimAndSeesHimOnlineThenUnfriends()
    {
        SignInPastGift();
        using var bob = new Peer(port, "bob");
        // The peer marks itself active, which lets the game show it online later.
        bob.Send(130, new JsonObject { ["active"] = true });
        host.Execute("click MainMenuWindow/friendsButton");
        host.Execute("type " + Friends + "addContent/inputField 999999");
        host.Execute("click " + Friends + "addContent/searchButton");
        // An id with no account gives the search's error text.
        Assert.True(host.RunUntil(() => Text(Friends + "addContent/messageText") == "No player has that id.", 10));
        host.Execute("type " + Friends + "addContent/inputField " + bob.Uid);
        host.Execute("click " + Friends + "addContent/searchButton");
        Assert.True(host.RunUntil(() => Text(Friends + "addContent/friendNameLabel") == bob.Name, 10));
        host.Execute("click " + Friends + "addContent/friendVisualizer/addButton");
        // Next waits for the peer's next message of a given type, with host.Step passed in so the
        // game keeps running meanwhile. The request carries the sender's id, which matches the id
        // the window shows.
        string alice = (string)bob.Next(333, host.Step)["from"];
        Assert.Equal(Text(Friends + "playerId"), alice);

        // The peer accepts, and the main list then shows it online with its name.
        bob.Send(134, new JsonObject { ["uid"] = alice, ["accept"] = true });
        host.Execute("click " + Friends + "mainContentButton");
        Assert.True(host.RunUntil(() => Host.Find(Row + "statusLabel") != null && Text(Row + "statusLabel") == "Online", 10));
        Assert.Equal(bob.Name, Text(Row + "nameLabel"));
        Assert.Equal(alice, (string)bob.Next(334, host.Step)["from"]);

        host.Execute("click " + Friends + "playerId");
        Assert.True(Logged("[Clipboard] " + alice));
        host.Execute("click " + Friends + "shareButton");
        Assert.True(Logged("[Android] startActivity"));
        // Sharing starts an Android activity whose logged text carries the player's id.
        Assert.Contains(log, l => l.Contains("my id is " + alice));

        host.Execute("click " + Friends + "removeButton");
        // Removing goes through the row's cancel button and a confirm popup before the peer is
        // told.
        host.Execute("click " + Row + "cancelButton");
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.Equal(alice, (string)bob.Next(337, host.Step)["from"]);
        Assert.True(host.RunUntil(() => Host.Find(Row + "nameLabel") == null, 5));
    }

    [Fact]
    public void J21AliceChallengesBobWhoRejectsThenAccepts()
    {
        SignInPastGift();
        using var bob = new Peer(port, "bob");
        bob.Send(130, new JsonObject { ["active"] = true });
        host.Execute("click MainMenuWindow/friendsButton");
        string alice = Text(Friends + "playerId");
        // Here the peer sends the request, and the player accepts it from the row.
        bob.Send(133, new JsonObject { ["uid"] = alice });
        host.Execute("click " + Friends + "mainContentButton");
        Assert.True(Shows(Row + "acceptButton"));
        host.Execute("click " + Row + "acceptButton");
        Assert.True(Shows(Row + "challengeButton"));
        Challenge("button1");
        var challenge = bob.Next(340, host.Step);
        Assert.Equal((alice, "default"), ((string)challenge["from"], (string)challenge["mode"]));
        // A JSON node can have only one parent, so the token is cloned before it goes into a new
        // object.
        bob.Send(141, new JsonObject { ["token"] = challenge["token"].DeepClone(), ["accept"] = false });
        // the sent popup's cancel: the rejection spent its token
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(PopupSays(bob.Name + " did not take up the challenge."));
        host.Execute("click " + PopupButton);

        Challenge("button2");
        challenge = bob.Next(340, host.Step);
        Assert.Equal("lvl1", (string)challenge["mode"]);
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        // Cancelling the waiting popup sends the peer a cancel for the second challenge.
        Assert.True((bool)bob.Next(341, host.Step)["cancel"]);

        Challenge("button1");
        bob.Send(141, new JsonObject { ["token"] = bob.Next(340, host.Step)["token"].DeepClone(), ["accept"] = true, ["deckId"] = "deck-1" });
        // Accepting with a deck starts a match whose state lists the player second.
        Assert.Equal(alice, (string)bob.Next(260, host.Step)["matchState"]["players"][1]["uid"]);
        Assert.True(host.RunUntil(() => Service<GameStateMachine>.Instance.CurrentState is GameplayState, 10));
        Assert.Equal(bob.Uid, Service<IGameService>.Instance.RemotePlayer.Id);
    }

    [Fact]
    public void J22AFriendLinkDuringTheStartSendsItsRequestOnceThePlayerInfoArrives()
    {
        // The peer connects before boot, so its account exists when the link is handled.
        using var bob = new Peer(port, "bob");
        Boot("alice");
        host.RunFrames(1);
        host.Execute("deeplink game://friends/" + bob.Uid);
        // Waits until one logged send of the request appears.
        Assert.True(host.RunUntil(() => log.Count(l => l.Contains("[\"133\",1]")) == 1, 20));
        Assert.DoesNotContain(log, l => l.Contains("friends/100000"));
        Assert.Equal("2", (string)bob.Next(333, host.Step)["status"][4]);
        var lines = log.ToList();
        int linked = lines.IndexOf("[DeeplinkService] Opened a link: game://friends/" + bob.Uid);
        int playerInfo = lines.FindIndex(l => l.Contains("[\"245\""));
        // The link is logged at or before the player info and the request only after it, so the
        // request waits for that info.
        Assert.InRange(linked, 0, playerInfo);
        Assert.True(playerInfo < lines.FindIndex(l => l.Contains("[\"133\",1]")));
    }

    /// <summary>
    /// Alice challenges the friend of the list's row, in the mode of that button of the mode popup.
    /// </summary>
    private void Challenge(string mode)
    {
        // Opens the mode popup from the row and waits for its second button before choosing the
        // mode.
        host.Execute("click " + Row + "challengeButton");
        Assert.True(Shows(Popup + "button2"));
        host.Execute("click " + Popup + mode + "/TextButton(Clone)/button");
    }
}
