/*
 * Signs in and calls the PVP and OtherUserManager loaders directly, without UI, checking the enemy
 * list, the total ranking, and suggested, searched and Facebook friend users. The last two tests
 * check the shared user cache: UpdateUserData returns the object already cached for an id and
 * updates it in place, GetUserData takes a hold on the entry that RemoveUserData gives back, and
 * an entry lasts while any holder remains.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// B8 PVP data and B9 other users.
public class SocialTests : ServerTest
{
	[Fact]
	public void PvpSeasonEnemiesAndRankingsLoad()
	{
		SignIn();
		Assert.False(PVP.isCalc); // the season of the login reply is running

		bool? ok = null;
		PVP.GetEnemyUser(r => ok = r);
		Assert.True(Engine.RunUntil(() => ok != null) && ok.Value);
		Assert.Equal(3, PVP.enemyUsers.Count);
		PVP.SelectEnemy(PVP.enemyUsers.Values.First());
		// GetUserData takes a hold on the entry, so RemoveUserData right after gives that hold
		// back.
		Assert.Same(OtherUserManager.GetUserData(PVP.selectEnemy.id), PVP.selectEnemy);
		OtherUserManager.RemoveUserData(PVP.selectEnemy.id);

		JSONObject reply = Wait(cb => PVP.GetTotalRank(cb));
		Assert.True(reply.GetBoolean("success"));
		Assert.Same(User.myInfo, PVP.totalRanking[User.myInfo.id]); // the player's own row is myInfo
		Assert.True(PVP.totalRanking.ContainsKey(9003));
	}

	[Fact]
	public void SuggestionsSearchAndSocialFriendsLoad()
	{
		SignIn();
		bool done = false;
		OtherUserManager.GetRandomUser(() => done = true);
		Assert.True(Engine.RunUntil(() => done));
		User.FriendInfo suggested = OtherUserManager.randomUsers.Values.First();
		// A reply carrying only the id returns the cached suggestion itself, not a new object.
		Assert.Same(suggested, OtherUserManager.UpdateUserData(JSONObject.Parse("{\"id\": " + suggested.id + "}"))); // held in the shared cache
		Assert.DoesNotContain(OtherUserManager.randomUsers.Keys, id => User.myInfo.friends.Any(f => f.id == id));

		done = false;
		OtherUserManager.GetSearchUser("ar", () => done = true);
		Assert.True(Engine.RunUntil(() => done));
		Assert.Contains(OtherUserManager.findUsers.Values, u => u.fullname == "Aria");

		done = false;
		OtherUserManager.GetFacebookFriendUser(new System.Collections.Generic.List<string> { "fb-1004" }, () => done = true);
		Assert.True(Engine.RunUntil(() => done));
		Assert.Equal("Dana", OtherUserManager.facebookFriends.Values.Single().fullname);
	}

	[Fact]
	public void FriendStaysSharedAfterAnotherListLetsGo()
	{
		SignIn();
		User.FriendInfo chen = User.myInfo.friends.First(f => f.id == 9003);
		Wait(cb => PVP.GetTotalRank(cb)); // the ranking holds every user
		// An empty ranking list releases the ranking's users; Chen must still be the same object
		// because the friend list keeps holding him.
		PVP.UpdateData(JSONObject.Parse("{\"pvpTotalRanking\": []}")); // and lets go of them
		bool done = false;
		OtherUserManager.GetSearchUser("Chen", () => done = true);
		Assert.True(Engine.RunUntil(() => done));
		Assert.Same(chen, OtherUserManager.findUsers[9003]); // the reply updates the friend's profile
	}

	[Fact]
	public void CachedUserStaysWhileAnyListHoldsIt()
	{
		User.FriendInfo user = OtherUserManager.UpdateUserData(JSONObject.Parse("{\"id\": 424242, \"name\": \"Old\"}"));
		OtherUserManager.GetUserData(424242);
		OtherUserManager.GetUserData(424242);
		Assert.Same(user, OtherUserManager.UpdateUserData(JSONObject.Parse("{\"id\": 424242, \"name\": \"New\"}")));
		Assert.Equal("New", user.fullname); // updated in place for every holder
		OtherUserManager.RemoveUserData(424242);
		// The entry survives the first removal because holds remain; this lookup takes another
		// hold, so two more removals are needed before GetUserData returns null.
		Assert.Same(user, OtherUserManager.GetUserData(424242));
		OtherUserManager.RemoveUserData(424242);
		OtherUserManager.RemoveUserData(424242);
		Assert.Null(OtherUserManager.GetUserData(424242));
	}
}
