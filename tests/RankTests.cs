/*
 * Builds the ranking and friend-request managers over row prefabs made in code, filling the static
 * lists m_rankList and m_friendList before each manager is created, so its startup builds the grid
 * from them. Parts.Lobby supplies the controllers whose flags, m_isGuest and m_isFriendRankList,
 * choose the guest, whole or friend list. The tests check the rows' count, score formatting,
 * sprites and slingshot toggle, and for requests the paging and who can still be invited.
 */
using UnityEngine;
using Xunit;

// Job 23: the ranking list (guest and friends) and the friend request list.
public class RankTests : GameTest
{
	static UIRankManager Ranks(params RankList[] rows)
	{
		// The static list must be set before the manager is created, since the manager reads it
		// when it starts.
		UIRankManager.m_rankList = rows;
		GameObject row = Host.NewPrefab("Rank");
		UIRank rank = row.AddComponent<UIRank>();
		Scene.Fill(rank);
		Scene.Obj("m_pictrueSprite:UITexture", row);
		// The send button needs a collider, a sprite and a listener: the tests read its sprite,
		// its collider state and its clicks.
		rank.m_slingshotButtonListener = Scene.Obj("m_sendSlingshotButton:BoxCollider,UISprite,UIEventListener", row).GetComponent<UIEventListener>();
		// An accepted send opens this loading panel, which the friend test looks for.
		Scene.Prefab("_UI/Prefeb/Panel Loading");
		return Scene.Script<UIRankManager>("Ranking", null, m => m.m_rankPrefeb = row);
	}

	static RankList Row(string name, string point, int rank, string mine = "N", string message = "Y")
	{
		// MDN is "010" plus the rank, so rank 3 gives the "0103" checked after its button is
		// clicked; imageUrl is the text "null".
		return new RankList { nickName = name, point = point, ranking = "" + rank, imageUrl = "null", isMine = mine, messageYN = message, MDN = "010" + rank };
	}

	static UIRank Shown(UIRankManager ranks, int i)
	{
		// Rows are read in grid order.
		return ranks.m_rankGrid.transform.GetChild(i).GetComponent<UIRank>();
	}

	[Fact]
	public void GuestSeesOneRowWithTheOwnBestScore()
	{
		UIController ui = Parts.Lobby();
		ui.m_isGuest = true;
		DataManager.Instance.bestScore.Value = 12345;
		UIRankManager ranks = Ranks();
		Assert.Equal(1, ranks.m_rankGrid.transform.childCount);
		UIRank row = Shown(ranks, 0);
		Assert.Equal("Guest", row.m_nameLabel.text);
		// 12345 is shown with a thousands separator, and the guest's single row takes the
		// first-place sprite with the send button hidden and its collider off.
		Assert.Equal("12,345", row.m_scoreLabel.text);
		Assert.Equal("rank_1st", row.m_rankingBackgroundSprite.spriteName);
		Assert.Equal("rank_list1_1", row.m_backgroundSprite.spriteName);
		Assert.False(row.m_sendSlingshotButton.gameObject.activeSelf);
		Assert.False(row.m_sendSlingshotButton.collider.enabled);
		NoErrors();
	}

	[Fact]
	public void FriendRowsShowRanksScoresAndTheSlingshotToggle()
	{
		Parts.Lobby();
		UILobbyController.Instance.m_isFriendRankList = true;
		// Row a has messages off; the scores include a suffix ("1500 pt"), a value over the cap
		// and a negative value.
		UIRankManager ranks = Ranks(Row("me", "1500 pt", 1, "Y"), Row("a", "999", 2, "N", "N"), Row("b", "12345678", 3), Row("c", "-5", 4));
		Host.Frame();
		string[] sprites = { "rank_1st", "rank_2nd", "rank_3rd" };
		// "1500 pt" shows as 1,500, while 12345678 and -5 both show the capped 9,999,999.
		string[] scores = { "1,500", "999", "9,999,999", "9,999,999" };
		string[] backs = { "rank_list1_1", "rank_list2_1", "rank_list2_2", "rank_list2_1" };
		for (int i = 0; i < 4; i++)
		{
			UIRank row = Shown(ranks, i);
			// Only the top three rows get a ranking sprite, and every row but the own one shows
			// the boast label.
			Assert.Equal(i < 3, row.m_rankingBackgroundSprite.enabled);
			if (i < 3)
				Assert.Equal(sprites[i], row.m_rankingBackgroundSprite.spriteName);
			Assert.Equal(scores[i], row.m_scoreLabel.text);
			Assert.Equal(backs[i], row.m_backgroundSprite.spriteName);
			Assert.Equal(i > 0, row.m_boastLabel.activeSelf);
		}
		// The own row's 1500 becomes the saved best score.
		Assert.Equal(1500, DataManager.Instance.bestScore.Value);
		UISprite toggle = Shown(ranks, 0).m_sendSlingshotButton.GetComponent<UISprite>();
		Assert.Equal("tweaker_on", toggle.spriteName);
		Host.Click(toggle.gameObject);
		Assert.Equal("tweaker_off", toggle.spriteName);
		Host.Click(toggle.gameObject);
		Assert.Equal("tweaker_on", toggle.spriteName);
		// A row with messages off shows the off sprite, and a click on it is not taken.
		Assert.Equal("tweaker_off", Shown(ranks, 1).m_sendSlingshotButton.GetComponent<UISprite>().spriteName);
		Assert.False(Host.Click(Shown(ranks, 1).m_sendSlingshotButton.gameObject));

		// An accepted send stores the friend's MDN and the button on UIController, then opens the
		// loading panel.
		Host.Click(Shown(ranks, 2).m_sendSlingshotButton.gameObject);
		Assert.Equal("0103", UIController.Instance.m_MDN);
		Assert.Equal(Shown(ranks, 2).m_sendSlingshotButton, UIController.Instance.m_sendSlingshotButton);
		Assert.NotNull(GameObject.Find("Panel Loading(Clone)"));
		NoErrors();
	}

	// The list shown again (another tab and back) holds each row once.
	[Fact]
	public void RowsShownAgainAreNotRepeated()
	{
		Parts.Lobby();
		UILobbyController.Instance.m_isFriendRankList = true;
		UIRankManager ranks = Ranks(Row("me", "1500", 1, "Y"), Row("a", "999", 2));
		// Disabling and enabling the manager shows the list again, and the grid must still hold
		// one child per row.
		ranks.gameObject.SetActive(false);
		ranks.gameObject.SetActive(true);
		Host.Frame();
		Assert.Equal(2, ranks.m_rankGrid.transform.childCount);
		Assert.Equal("999", Shown(ranks, 1).m_scoreLabel.text);
		NoErrors();
	}

	// The whole list shows the own row first and the top 25 after it; the friend list shows every friend.
	[Theory]
	[InlineData(false, 26)]
	[InlineData(true, 30)]
	public void WholeListStopsAfterTwentyFiveFriendsListDoesNot(bool friends, int shown)
	{
		Parts.Lobby();
		UILobbyController.Instance.m_isFriendRankList = friends;
		// Thirty rows with falling points: the whole list shows 26 (the own row plus 25), the
		// friend list all 30.
		RankList[] rows = new RankList[30];
		for (int i = 0; i < 30; i++)
			rows[i] = Row("p" + i, "" + (1000 - i), i + 1);
		UIRankManager ranks = Ranks(rows);
		Assert.Equal(shown, ranks.m_rankGrid.transform.childCount);
		Assert.Equal(friends, Shown(ranks, 0).m_sendSlingshotButton.gameObject.activeSelf);
		// The first row in the whole list is the own row, with no send button; in the friend list
		// it is p0, with the button.
		Assert.Equal(friends ? "rank_list2_2" : "rank_list1_1", Shown(ranks, 0).m_backgroundSprite.spriteName);
		NoErrors();
	}

	[Fact]
	public void RequestListPagesAndShowsWhoCanBeInvited()
	{
		FriendList[] friends = new FriendList[45];
		for (int i = 0; i < 45; i++)
			friends[i] = new FriendList { nickName = "f" + i, imageUrl = "null", InvitationYN = i == 1 ? "N" : "Y", InvitedYN = i == 2 ? "Y" : "N" };
		UIRequestManager.m_friendList = friends;
		GameObject row = Host.NewPrefab("Request");
		UIRequest request = row.AddComponent<UIRequest>();
		Scene.Fill(request);
		Scene.Obj("m_pictrueSprite:UITexture", row);
		// The prefab's label holds the suffix; each row puts the friend's name in colour markup in
		// front of it.
		request.m_nameLabel.text = " invite";
		GameObject send = Scene.Obj("m_requestButton:BoxCollider,UISprite,UIEventListener", row);
		send.GetComponent<UISprite>().spriteName = "send";
		request.m_requestButtonListener = send.GetComponent<UIEventListener>();
		UIRequestManager list = Scene.Script<UIRequestManager>("Requests", null, m => m.m_requestPrefeb = row);
		Transform grid = list.m_requestGrid.transform;
		// The first page builds 20 rows, and after a frame only rows 0 to 7 are active.
		Assert.Equal(20, grid.childCount);
		Assert.Equal("[3abeff]f0[-] invite", grid.GetChild(0).GetComponent<UIRequest>().m_nameLabel.text);
		for (int i = 0; i < 3; i++)
		{
			UIButton button = grid.GetChild(i).GetComponent<UIRequest>().m_requestButton;
			Assert.Equal(i == 0 ? "send" : "sendx", button.GetComponent<UISprite>().spriteName);
			Assert.Equal(i == 0, button.collider.enabled);
		}
		Host.Frame();
		Assert.True(grid.GetChild(7).gameObject.activeSelf);
		Assert.False(grid.GetChild(8).gameObject.activeSelf);

		// Moving the list up loads the second page (40 rows) and shifts the active window to rows
		// 7 to 17.
		list.transform.localPosition = new Vector3(0, 1000, 0);
		Host.Frame();
		Assert.Equal(40, grid.childCount);
		Assert.False(grid.GetChild(6).gameObject.activeSelf);
		Assert.True(grid.GetChild(17).gameObject.activeSelf);
		Assert.False(grid.GetChild(18).gameObject.activeSelf);

		UIButton first = grid.GetChild(0).GetComponent<UIRequest>().m_requestButton;
		// Scrolled back, a click on f0 sends the request and switches its button to the crossed,
		// disabled state.
		list.transform.localPosition = Vector3.zero;
		Host.Frame();
		Host.Click(first.gameObject);
		Assert.Equal("sendx", first.GetComponent<UISprite>().spriteName);
		Assert.False(first.collider.enabled);
		NoErrors();
	}
}
