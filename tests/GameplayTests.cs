/*
 * Gameplay tests on the scene GameScene builds: each test builds it, starts a game through
 * StartGame, then runs frames with Tap, Until and Host.Seconds and checks what GameManager,
 * ScoreManager, DataManager, PlayerController and the HUD labels hold. The helpers rely on Find,
 * which returns one live object of a type, so a test that follows a wolf, bullet, fox, item or
 * material taps or destroys each one before it looks for the next. Waits go through Until with a
 * time cap, so a state that never comes fails the assert.
 */
using UnityEngine;
using Xunit;

// Jobs 16-19 (game start, shooting, waves, sheep/items/materials) and the score and ammo rules, on GameScene.
public class GameplayTests : GameTest
{
	/// <summary>
	/// FindObjectOfType gives null when no object of the type exists, so the result doubles as a
	/// "still there" check.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType(typeof(T)) as T;
	}

	static string Text(GameObject go)
	{
		// Reads the UILabel on the HUD object; throws if the object has no label.
		return go.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Defaults to an endless game on stage 1, the setting most tests want.
	/// </summary>
	static GameManager NewGame(GameManager.gameMode mode = GameManager.gameMode.ENDLESS, int stage = 1)
	{
		GameScene.Build();
		return GameScene.StartGame(mode, stage);
	}

	static enemyManager NextWolf()
	{
		// Up to 10 s of frames for the first wolf to spawn; gives null if none comes, which the
		// next use of the wolf turns into a failure.
		GameScene.Until(() => Find<enemyManager>() != null, 10);
		return Find<enemyManager>();
	}

	// A tap there, then the shot's flight until it is gone.
	static void Shoot(Vector3 at)
	{
		GameScene.Tap(at);
		// The shot counts as done once no BulletManager is left, whether it hit or ended on the
		// back wall; capped at 5 s.
		GameScene.Until(() => Find<BulletManager>() == null, 5);
	}

	[Fact]
	public void GameStartsWithTheEquippedGradeAmmoSkillTimersAndWave1()
	{
		GameScene.Build();
		// Set before StartGame so the start reads them: clipLevel 1 gives a clip of 6 instead of
		// the 5 the other tests see, and slot 1 gets 7 rounds.
		DataManager.Instance.clipLevel = 1;
		DataManager.Instance.setBulletCounts(0, 7);
		GameManager.Instance.itemSlot1 = GameManager.bulletGrade.MACE;
		// Timers run down to 3 to show the start refills them: each ends within one second of its
		// max after the start frames.
		TimerScript.Instance.countDownSeconds = new[] { 3, 3, 3, 3 };
		// A leftover score of 500 shows the start sets the game score back to 0.
		ScoreManager.Instance.p_gameScore.Value = 500;

		GameManager gm = GameScene.StartGame(GameManager.gameMode.ENDLESS);
		Host.Frame();

		Assert.Equal(GameManager.gameState.GAME, gm.currState);
		Assert.Equal(GameManager.bulletGrade.MACE, gm.currBulletGrade);
		Assert.Equal(new[] { 40, 7, 0, 0, 0 }, gm.bulletCounts);
		Assert.Equal(6, gm.clipCounts);
		for (int i = 0; i < 4; i++)
			Assert.InRange(TimerScript.Instance.countDownSeconds[i], TimerScript.Instance.countDownSecondsMax[i] - 1, TimerScript.Instance.countDownSecondsMax[i]);
		Assert.Equal(1, gm.currLevel);
		Assert.Equal(0, ScoreManager.Instance.GetGameScore());
		// Two sheep, one per sheep point of GameScene.
		Assert.Equal(2, gm.SheepLeft);
		UIGameController hud = UIGameController.Instance;
		Assert.Equal("40", Text(hud.m_stoneCount));
		Assert.Equal("6", Text(hud.m_clipCount));
		Assert.Equal("7", Text(hud.m_slot1BulletCount));
		Assert.Equal("第1波", Text(hud.m_waveLabel));
		Assert.Equal("0", Text(hud.m_scoreLabel));
		Assert.Equal(1f, hud.m_baseStoneSlider.sliderValue);
		// The bullet models hang under the hand bone; only the model of the equipped grade (m for
		// MACE) is active.
		Transform models = PlayerController.Instance.transform.FindChild("Bip001").FindChild("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet");
		Assert.True(models.FindChild("m").gameObject.activeSelf);
		Assert.False(models.FindChild("s").gameObject.activeSelf);
		NoErrors();
	}

	// A dog charge used: the dogs bite a wolf for biteDamage raised by the dog skill's percent (level 2: +30%).
	[Fact]
	public void DogsBiteWithTheSkillLevelsAttackRaise()
	{
		GameManager gm = NewGame();
		DataManager.Instance.SetUnlockSkills(2, 2);
		PetManager pet = Scene.Script<PetManager>("Pet");
		pet.biteDamage = 50f;
		enemyManager wolf = NextWolf();
		gm.bulletCounts[(int)GameManager.bulletOption.DOG] = 1;
		pet.bUseSazawhoo = true;
		Host.Frames(2);

		// 50 bite damage raised by 30% is 65, taken from the 100 HP GameScene gives each wolf.
		Assert.Equal(100 - 65f, wolf.healthBarScript.currHealth, 3);
		NoErrors();
	}

	[Fact]
	public void ATapShootsTheWolfAndTheKillScoresWithComboCoinsAndCounters()
	{
		GameManager gm = NewGame();
		enemyManager wolf = NextWolf();

		Shoot(wolf.transform.position);
		// One stone takes 70.7 of 100 HP, so the second shot kills: score 10 × (combo 2 + wave 1)
		// = 30, one coin.
		Assert.Equal(100 - 70.7f, wolf.healthBarScript.currHealth, 3);
		Assert.Equal(1, ScoreManager.Instance.GetComboCount());
		// The shot costs one stone of 30 and one round of the clip of 5.
		Assert.Equal(29, gm.bulletCounts[0]);
		Assert.Equal(4, gm.clipCounts);

		Shoot(wolf.transform.position);
		Assert.Equal(enemyManager.state.HITED, wolf.currState);
		Assert.Equal(2, ScoreManager.Instance.GetComboCount());
		Assert.Equal(10 * (2 + 1), ScoreManager.Instance.GetGameScore());
		Assert.Equal(1, DataManager.Instance.gainedMoney);
		Assert.Equal(1, gm.coinInPlay);
		Assert.True(GameScene.Until(() => wolf == null, 1));
		Assert.Equal(1, gm.p_hitWolfNum.Value);
		Assert.Equal(1, gm.killedEnemyCount);
		Assert.Equal(1, DataManager.Instance.killWolfTotal);
		Host.Frame();
		Assert.Equal("1", Text(UIGameController.Instance.m_labelWolfCount));
		Assert.Equal("30", Text(UIGameController.Instance.m_scoreLabel));
		NoErrors();
	}

	// The clip empties on its last shot and reloads from the shots left: all of the clip, or what is left.
	[Theory]
	[InlineData(6, 5)]
	[InlineData(5, 5)]
	[InlineData(4, 4)]
	public void AnEmptyClipReloadsWhileTapsWait(int leftAfterShot, int clip)
	{
		GameManager gm = NewGame();
		// One round left in the clip, and leftAfterShot more stones after the shot, so that shot
		// empties the clip.
		gm.bulletCounts[0] = leftAfterShot + 1;
		gm.clipCounts = 1;
		Vector3 ground = new Vector3(8, 0, 8);

		GameScene.Tap(ground);
		Assert.Equal(0, gm.clipCounts);
		Host.Frame();
		Assert.Equal(PlayerController.playerState.REROAD, PlayerController.Instance.currState);
		// A tap during the reload shoots nothing: the stone count stays at leftAfterShot.
		GameScene.Tap(ground);
		Assert.Equal(leftAfterShot, gm.bulletCounts[0]);

		// The reload is not done at 1.6 s but is by 1.9 s; it refills up to 5: 6 left gives 5, 4
		// left gives 4.
		Host.Seconds(1.6f);
		Assert.Equal(0, gm.clipCounts);
		Host.Seconds(0.3f);
		Assert.Equal(clip, gm.clipCounts);
		Assert.Equal(PlayerController.playerState.NORMAL, PlayerController.Instance.currState);
		NoErrors();
	}

	// A wolf's score and combo bonus: its kind's points × (combo + wave).
	[Theory]
	[InlineData(0, 1, 1, 20)]
	[InlineData(0, 1, 3, 40)]
	[InlineData(1, 5, 1, 180)]
	[InlineData(3, 3, 2, 250)]
	public void AKillScoresByKindComboAndWave(int kind, int wave, int hits, int score)
	{
		GameManager gm = NewGame();
		// currLevel is the wave the score multiplies by.
		gm.currLevel = wave;
		for (int i = 0; i < hits; i++)
			ScoreManager.Instance.CheckCombo(true, kind, 1);
		// Worked from the rule: kind 0 scores 10, so 10 × (1 + 1) = 20 and 10 × (3 + 1) = 40; kind
		// 1 gives 180 / (1 + 5) = 30, kind 3 gives 250 / (2 + 3) = 50.
		ScoreManager.Instance.AddScore(kind);

		Assert.Equal(score, ScoreManager.Instance.GetGameScore());
		Assert.Equal(score, ScoreManager.Instance.GetComboBonus());
		Assert.Equal(hits + " [ffc800]连击[-]", Text(UIGameController.Instance.m_comboLabel));
	}

	// A hit within 3 s goes on with the combo, 3 s after the last hit it ends, and a miss ends it at once.
	[Fact]
	public void TheComboEndsThreeSecondsAfterTheLastHitOrOnAMiss()
	{
		NewGame();
		ScoreManager score = ScoreManager.Instance;
		score.CheckCombo(true, 0, 50);
		// 2.9 s is within the 3 s window, so the second hit keeps the combo at 2.
		Host.Seconds(2.9f);
		score.CheckCombo(true, 0, 50);
		Assert.Equal(2, score.GetComboCount());
		// 3.1 s after the last hit, the combo is 0, but the best combo of 2 stays.
		Host.Seconds(3.1f);
		Assert.Equal(0, score.GetComboCount());
		Assert.Equal(2, score.p_bestCombo.Value);

		for (int i = 0; i < 3; i++)
			score.CheckCombo(true, 0, 50);
		// A shot at (8, 0, 8) hits no wolf; the miss ends the combo of 3, which becomes the new
		// best.
		Shoot(new Vector3(8, 0, 8));
		Host.Seconds(0.5f);
		Assert.Equal(0, score.GetComboCount());
		Assert.Equal(3, score.p_bestCombo.Value);
		Assert.False(UIGameController.Instance.m_comboLabel.activeSelf);
		NoErrors();
	}

	// A bomb that hits nothing ends the combo once: a hit during its 0.1 s before it goes keeps the new combo.
	[Fact]
	public void AMissedBombEndsTheComboOnce()
	{
		GameManager gm = NewGame();
		ScoreManager score = ScoreManager.Instance;
		score.CheckCombo(true, 0, 50);
		gm.currBulletOption = GameManager.bulletOption.BOMB;
		gm.bulletCounts[(int)GameManager.bulletOption.BOMB] = 1;
		GameScene.Tap(new Vector3(8, 0, 8));
		BulletManager bomb = Find<BulletManager>();
		// bBang marks the bomb going off, while the bullet still exists for a short time after.
		Assert.True(GameScene.Until(() => bomb.bBang, 5));
		Host.Frame();
		Assert.Equal(0, score.GetComboCount());

		// This hit lands before the bomb's bullet is gone; the combo of 1 survives, so the miss
		// ended the combo only once.
		score.CheckCombo(true, 0, 50);
		Assert.True(GameScene.Until(() => Find<BulletManager>() == null, 1));
		Assert.Equal(1, score.GetComboCount());
		NoErrors();
	}

	[Fact]
	public void EndlessWavesComeEvery30SecondsWithFoxSkillAmmoAndNight()
	{
		GameScene.Build();
		// With skill 0 unlocked, wave 5 gives 5 rounds in slot 1 and m_curMultiCount 5, while slot
		// 4 stays empty.
		DataManager.Instance.SetUnlockSkills(0, 1);
		GameManager gm = GameScene.StartGame(GameManager.gameMode.ENDLESS);
		Assert.NotNull(Find<FoxManager>());
		Texture2D[] skins = PlayerController.Instance.skinTextures;
		Renderer body = PlayerController.Instance.transform.GetChild(1).renderer;

		// Each wave here comes within 30 s of the one before; the cap is the wave length.
		Assert.True(GameScene.Until(() => gm.currLevel == 2, 30));
		Host.Frame();
		Assert.Equal("第2波", Text(UIGameController.Instance.m_waveLabel));
		Assert.False(ChangeDayScript.Instance.bNightSkin);
		Assert.True(GameScene.Until(() => gm.currLevel == 3, 30));
		// The night skin turns on in wave 3 and off again in wave 4, and the player's body then
		// shows the second skin texture.
		Assert.True(GameScene.Until(() => ChangeDayScript.Instance.bNightSkin, 1));
		Host.Frame();
		Assert.Same(skins[1], body.material.mainTexture);
		Assert.True(GameScene.Until(() => gm.currLevel == 4, 30));
		Assert.True(GameScene.Until(() => !ChangeDayScript.Instance.bNightSkin, 1));

		Assert.True(GameScene.Until(() => gm.currLevel == 5, 30));
		Assert.True(GameScene.Until(() => gm.bulletCounts[1] == 5, 3));
		Assert.Equal(5, DataManager.Instance.m_curMultiCount.Value);
		Assert.Equal(0, gm.bulletCounts[4]);
		NoErrors();
	}

	// Waves 5, 15, 25... are bonus waves: the wolves go, a fox comes every second; then the next wave.
	[Fact]
	public void ABonusWaveSendsFoxesInsteadOfWolves()
	{
		GameManager gm = NewGame();
		// Jumping to wave 5 makes the next wave, 6, the bonus one.
		gm.currLevel = 5;
		Assert.True(GameScene.Until(() => gm.bInBonus, 30));
		Host.Frame();
		Assert.Equal(6, gm.currLevel);
		Assert.Equal("奖励", Text(UIGameController.Instance.m_waveLabel));
		// The wolf still on the field runs away at the start of the bonus.
		Assert.Equal(enemyManager.state.RUNAWAY, Find<enemyManager>().currState);

		for (int i = 0; i < 3; i++)
		{
			Assert.True(GameScene.Until(() => Find<FoxManager>() != null, 1.1f));
			// Each fox is destroyed so Find can see the next, which comes within 1.1 s.
			Object.Destroy(Find<FoxManager>().gameObject);
			Host.Frame();
		}
		Assert.True(GameScene.Until(() => Find<enemyManager>() == null, 15));
		Assert.True(GameScene.Until(() => !gm.bInBonus, 30));
		// The bonus does not count as a wave: the level is still 6 after it ends.
		Assert.Equal(6, gm.currLevel);
		NoErrors();
	}

	[Fact]
	public void AStoryWaveEndsWhenAllItsWolvesAreGone()
	{
		GameManager gm = NewGame(GameManager.gameMode.STAGE, 1);
		Host.Frame();
		// Stage 1 sends 4 wolves in wave 1 of 3 and 6 in wave 2; wave 2 starts only with no wolf
		// left on the field.
		Assert.Equal(4, gm.currentEnemyCount);
		Assert.Equal("波数 1/3", Text(UIGameController.Instance.m_waveLabel));

		Assert.True(GameScene.Until(() => gm.currLevel == 2, 60));
		Assert.Null(Find<enemyManager>());
		Assert.Equal(2, gm.currentWave);
		Assert.Equal(6, gm.currentEnemyCount);
		NoErrors();
	}

	[Fact]
	public void AWolfCarriesOffASheepAndATappedLostSheepComesBack()
	{
		GameManager gm = NewGame();
		enemyManager wolf = NextWolf();
		Assert.True(GameScene.Until(() => wolf.bKidnap, 10));
		MySheepManager sheep = wolf.kidnappedSheep.GetComponent<MySheepManager>();
		Assert.Equal(MySheepManager.sheepState.CAUGHT, sheep.currState);
		Assert.Equal(1, gm.sheepCatchedCount);

		// Two stones at 70.7 each kill the 100 HP wolf, which then drops its sheep as lost.
		GameScene.Tap(wolf.transform.position);
		Shoot(wolf.transform.position);
		Assert.True(GameScene.Until(() => sheep.currState == MySheepManager.sheepState.LOST, 0.2f));
		Host.Seconds(0.2f);
		int shots = gm.bulletCounts[0];
		// Tapping a lost sheep brings it back: one extra bullet, one stone, one saved sheep, then
		// it walks back to its point at the origin.
		GameScene.Tap(sheep.transform.position);
		Assert.Equal(MySheepManager.sheepState.BACK, sheep.currState);
		Assert.Equal(1, gm.extraBulletsCounts);
		Assert.Equal(shots + 1, gm.bulletCounts[0]);
		Assert.Equal(1, gm.p_saveSheep.Value);
		Assert.Equal(1, DataManager.Instance.rescueTotal);
		Assert.True(GameScene.Until(() => sheep.currState == MySheepManager.sheepState.IDLE, 3));
		Assert.Equal(Vector3.zero, sheep.transform.position);

		// The sheep object is later destroyed; SheepLeft drops from 2 to 1.
		Assert.True(GameScene.Until(() => sheep == null, 30));
		Host.Frame();
		Assert.Equal(1, gm.SheepLeft);
		NoErrors();
	}

	static ItemScript Drop(int kind)
	{
		// At the item point (6, 0, 4); the kind is set before the item's first frame runs.
		GameObject item = Object.Instantiate(ItemManager.Instance.itemPrefabs[0], new Vector3(6, 0, 4), Quaternion.identity) as GameObject;
		item.GetComponent<ItemScript>().itemKind = kind;
		// The same 0.6 s the test waits after a spawned item before tapping it.
		Host.Seconds(0.6f);
		return item.GetComponent<ItemScript>();
	}

	static void Use(ItemScript item)
	{
		GameScene.Tap(item.transform.position);
		Host.Frame();
		// A used item destroys itself, so the Unity null check holds.
		Assert.True(item == null);
	}

	[Fact]
	public void ItemsComeEvery20SecondsAndActOnTap()
	{
		GameManager gm = NewGame();
		Assert.True(GameScene.Until(() => Find<ItemScript>() != null, 21));
		Host.Seconds(0.6f);
		Use(Find<ItemScript>());
		// Quest 5 counts each item used: 1 here, 6 after five more.
		Assert.Equal(1, gm.getCountOfQuest(5));

		int shots = gm.bulletCounts[0];
		Use(Drop(0));
		// Kind 0 gives 20 stones, kind 2 the bigger item mode, kind 3 scares wolves off, kind 4
		// gives 50 coins, kind 1 brings back a lost sheep.
		Assert.Equal(shots + 20, gm.bulletCounts[0]);
		Use(Drop(2));
		Assert.True(PlayerController.Instance.bBiggerItemMode);
		Assert.True(PlayerController.Instance.powerUpEff.activeSelf);
		enemyManager wolf = NextWolf();
		Use(Drop(3));
		Host.Frame();
		Assert.Equal(enemyManager.state.RUNAWAY, wolf.currState);
		Assert.True(gm.frightenCount >= 1);
		int coins = gm.coinInPlay;
		Use(Drop(4));
		Assert.Equal(coins + 50, gm.coinInPlay);
		Assert.Equal("+ 50", Text(UIGameController.Instance.m_GetCoinLabel));
		MySheepManager sheep = Find<MySheepManager>();
		// Forced lost so kind 1 has a sheep to bring back.
		sheep.currState = MySheepManager.sheepState.LOST;
		int extra = gm.extraBulletsCounts;
		Use(Drop(1));
		Assert.Equal(extra + 1, gm.extraBulletsCounts);
		Assert.Equal(6, gm.getCountOfQuest(5));
		Assert.Equal(1, gm.p_saveSheep.Value);
		NoErrors();
	}

	// Wave 10 ends in a golden wave; a golden wolf drops the boss item where it falls.
	[Fact]
	public void AGoldenWolfDropsTheBossItem()
	{
		GameManager gm = NewGame();
		// Jumping to wave 10 makes the golden wave come next; enemyKind 5 is the golden wolf.
		gm.currLevel = 10;
		Assert.True(GameScene.Until(() => gm.bInSpecialWave, 30));
		Host.Frame();
		Assert.Equal("金狼", Text(UIGameController.Instance.m_waveLabel));
		Assert.True(GameScene.Until(() => Find<enemyManager>() != null && Find<enemyManager>().enemyKind == 5, 15));
		enemyManager golden = Find<enemyManager>();

		for (int i = 0; i < 5; i++)
		{
			// Five taps 0.1 s apart; the wolf walks along x = 0, so the item falls near x = 0.
			GameScene.Tap(golden.transform.position);
			Host.Seconds(0.1f);
		}
		Assert.True(GameScene.Until(() => golden.currState == enemyManager.state.HITED, 3));
		Host.Frame();
		ItemScript item = Find<ItemScript>();
		Assert.Equal(0, item.transform.position.x, 1);
		Host.Seconds(0.6f);
		Use(item);
		Assert.Equal(1, gm.getCountOfQuest(5));
		NoErrors();
	}

	// Killed wolves drop materials in story mode only (a few in a hundred); a tap keeps one.
	[Theory]
	[InlineData(GameManager.gameMode.STAGE, true)]
	[InlineData(GameManager.gameMode.ENDLESS, false)]
	public void WolvesDropMaterialsInStoryModeAndATapKeepsThem(GameManager.gameMode mode, bool drops)
	{
		NewGame(mode);
		DataManager data = DataManager.Instance;
		int found = 0;
		for (int i = 0; i < 100; i++)
		{
			// Each drop, if any, is tapped away before the next call, so Find sees at most one
			// material at a time.
			materialManager.Instance.RandomMaterial(new Vector3(-5, 0, 4));
			materialScript material = Find<materialScript>();
			if (material != null)
			{
				found++;
				GameScene.Tap(material.transform.position);
				Host.Frame();
				Assert.True(material == null);
				// Each kept material adds one to one of the four counts, so their sum follows
				// found.
				Assert.Equal(found, data.Hammer + data.Wood + data.Nail + data.Iron);
			}
		}
		// 100 tries: story mode yields at least one drop, endless mode none.
		Assert.Equal(drops, found > 0);
		NoErrors();
	}
}
