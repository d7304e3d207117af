/*
 * Drives the player's slingshot: each frame it reads taps, raycasts into the scene, and either
 * handles the tapped object or fires projectiles toward the hit point. State is shared with the
 * GameManager, DataManager and SoundManager singletons, which hold ammo counts, bullet grade,
 * bullet option and weapon level. A small state machine cycles NORMAL → ATTACK while the Shoot
 * animation plays, and REROAD while a level-dependent reload timer runs. InitCharacter must run
 * after the grade or level changes so the held model, bullet speed and animation speeds match. A
 * separate 13-second timer tracks the bigger-item power-up.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	/// <summary>
	/// Cached singleton; Instance fills it lazily and OnApplicationQuit clears it.
	/// </summary>
	private static PlayerController _instance;
	/// <summary>
	/// NORMAL plays Idle, ATTACK waits for Shoot to end, REROAD counts down the reload time.
	/// </summary>
	public enum playerState{
		NORMAL,
		ATTACK,
		REROAD,
	};
	public playerState currState;
	private Transform thisTransform;
	public Texture2D[] skinTextures;
	bool bShoot;

	int randomBulletNum;
	Vector3 targetPos;
	public GameObject[] bullet;
	public GameObject bulletSpwan;
	public GameObject ngui;
	public GameObject powerUpEff;
	
	public float reloadSpeed;
	private float bulletSpeed;
	
	public float startTime;
	public float pastSecond;

	public bool bBiggerItemMode;
	public bool bBiggerStart;
	private float biggerStartTime;
	/// <summary>
	/// Length of the bigger-item power-up, in seconds, measured against biggerStartTime.
	/// </summary>
	private readonly int powerItemTime = 13;

	private string bulletModelPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/bullet";
	private string powerupEffPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/power_up";
	
	public int slingshotLevel;
	private int bulletKindMax;
	private float touchTime;

	public GameObject bulletpath;
	/// <summary>
	/// One speed per slingshot level, for levels 0 through 5; SetBulletSpeed indexes it directly
	/// with the level.
	/// </summary>
	private float[] bulletSpeeds = { 15.0f, 18.0f, 21.0f, 24.0f, 27.0f, 30.0f };

	/// <summary>
	/// Rotation captured in Start so the menu state can undo the turning done while aiming.
	/// </summary>
	private Quaternion playerRotationOrigin;

	/// <summary>
	/// Returns an existing scene instance if one is found, otherwise creates a new GameObject named
	/// "player" with this component, so callers never get null.
	/// </summary>
	public static PlayerController Instance {
		get	{
			if (_instance == null){
				_instance = FindObjectOfType(typeof(PlayerController)) as PlayerController;
				if (_instance == null){
					_instance = new GameObject("player").AddComponent<PlayerController>();
				}
			}
			
			return _instance;
		}
	}

 	/// <summary>
 	/// Clearing the static reference here stops Instance from handing back a destroyed object after
 	/// quit.
 	/// </summary>
 	public void OnApplicationQuit() {
    	_instance = null;
    }

	/// <summary>
	/// Caches state that later methods rely on; bulletKindMax assumes the hand's bullet node has at
	/// least as many children as the bullet prefab array.
	/// </summary>
	void Start () {
		currState = playerState.NORMAL;
		thisTransform = transform;

		playerRotationOrigin = thisTransform.rotation;
		bulletKindMax = bullet.Length;
		powerUpEff = transform.FindChild(powerupEffPath).gameObject;
		powerUpEff.SetActive(false);
		SetBulletSpeed();
		targetPos = new Vector3(0, 0, 0);

		bBiggerItemMode = false;
		bBiggerStart = false;
		biggerStartTime = 0;

	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame regardless of game state, so the day/night skin swap is immediate.
		ChangeSkin();
		
		if(GameManager.Instance.currState == GameManager.gameState.GAME)
		{
			ShootTarget();	
		}
		else if(GameManager.Instance.currState == GameManager.gameState.MENU)
		{
			// In the menu the player is snapped back to its starting facing and animation halts.
			thisTransform.rotation = playerRotationOrigin;
			thisTransform.animation.Stop();
		}
		
		// bReload is a one-shot request: it stamps the reload start time, and clearing it at the
		// end keeps the sound and animation from restarting next frame.
		if(GameManager.Instance.bReload == true)
		{
			startTime = Time.time;
			currState = playerState.REROAD;
			// Pitch rises with level, e.g. level 3 plays at 1.6.
			SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.RELOAD, 1.0f, 1.0f + slingshotLevel * 0.2f);
			thisTransform.animation.Play("Reload");
			GameManager.Instance.bReload = false;
		}

		switch(currState)
		{
			// IDEL
			case playerState.NORMAL:
			{
				thisTransform.animation.Play("Idle");
				break;
			}
			// SHOOT
			case playerState.ATTACK:
			{
				// Stays in ATTACK until the Shoot clip finishes, which also blocks nothing else
				// since firing only checks for REROAD.
				if(thisTransform.animation.IsPlaying("Shoot") == false)
				{
					currState = playerState.NORMAL;
					if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT ||
						GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL)
					{
						// FRUIT and TOOL pick a fresh random held model after each shot, so the
						// next projectile can differ.
						SetRandomBullet();
					}
				}
				break;
			}
			// RELOAD
			case playerState.REROAD:
			{
				// Level is re-read here because the grade can change while reloading.
				pastSecond = Time.time - startTime;
				slingshotLevel = DataManager.Instance.GetWeaponLevel((int)GameManager.Instance.currBulletGrade);
				float animationTime = 0.0f;
				if(slingshotLevel == 0)
				{
					animationTime = 1.75f;
				}
				else if(slingshotLevel >= 1 && slingshotLevel < 3)
				{
					animationTime = 1.5f;
				}
				else if(slingshotLevel >= 3 && slingshotLevel < 5)
				{
					animationTime = 1.0f;
				}
				else if(slingshotLevel >= 5)
				{
					animationTime = 0.5f;
				}
				// Wait times pair with the Reload animation speeds set in InitCharacter, e.g.
				// level 0 waits 1.75 s with the clip at 0.584 speed; after the wait the clip
				// counts are refilled.
				if(pastSecond > animationTime)
				{
					currState = playerState.NORMAL;
					GameManager.Instance.reloadButtletCounts();
				}

				break;
			}
		}

		if(bBiggerItemMode == true)
		{
			// When bBiggerStart is raised, the window start is stamped once and the flag cleared,
			// so the 13 seconds count from that frame.
			if(bBiggerStart == true)
			{
				SoundManager.Instance.SetBGMVolume(SoundManager.BGMLIST.INGAME, 1.0f, 1.2f);
				biggerStartTime = Time.time;
				bBiggerStart = false;
			}

			// After 13 seconds the music call is repeated with 1.0, the effect is hidden and the
			// mode ends.
			if(Time.time - biggerStartTime > powerItemTime)
			{
				SoundManager.Instance.SetBGMVolume(SoundManager.BGMLIST.INGAME, 1.0f, 1.0f);
				powerUpEff.SetActive(false);
				bBiggerItemMode = false;
			}
		}
	}

	/// <summary>
	/// Index 1 is used at night and 0 otherwise; the texture goes onto the material of the second
	/// child.
	/// </summary>
	void ChangeSkin()
	{
		int skinIndex = 0;
		if(ChangeDayScript.Instance.bNightSkin == true){
			skinIndex = 1;
		}
		transform.GetChild(1).renderer.material.mainTexture = skinTextures[skinIndex];
		
	}
	/// <summary>
	/// Picks one random child of the "fruit" or "tool" group and deactivates the rest;
	/// randomBulletNum is kept so SetRandomShoot can show the same model on the fired projectile.
	/// </summary>
	void SetRandomBullet()
	{
		Transform bulletModels = thisTransform.FindChild(bulletModelPath);
		 
		int grandChildCount = 0;
		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT)
		{	
			grandChildCount = 2;
			Transform bulletGradeTransform = bulletModels.Find("fruit");
			int bulletRandomMax = bulletGradeTransform.childCount;
			// Random.Range with ints excludes the upper bound, so the index is always a valid
			// child.
			randomBulletNum = Random.Range(0, bulletRandomMax);
			bulletGradeTransform.GetChild(randomBulletNum).gameObject.SetActive(true);
			
			for(int i = 0; i < bulletRandomMax; ++i)
			{
				if(i != randomBulletNum)
				{
					bulletGradeTransform.GetChild(i).gameObject.SetActive(false);
				}
			}	
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL)
		{	
			grandChildCount = 5;
			Transform bulletGradeTransform = bulletModels.Find("tool");
			int bulletRandomMax = bulletGradeTransform.childCount;
			randomBulletNum = Random.Range(0, bulletRandomMax);
			bulletGradeTransform.GetChild(randomBulletNum).gameObject.SetActive(true);
			
			for(int i = 0; i < bulletRandomMax; ++i)
			{
				if(i != randomBulletNum)
				{
					bulletGradeTransform.GetChild(i).gameObject.SetActive(false);
				}
		}
		}
	}

	/// <summary>
	/// Shows the held projectile for the current grade: fixed grades show one child index of the
	/// hand node and hide the others, FRUIT and TOOL hide every child and then show their group
	/// with one random member.
	/// </summary>
	void InitBulletModel()
	{
		print ("name:" + thisTransform.gameObject.name);
		Transform bulletModels = thisTransform.FindChild(bulletModelPath);
		
		int grandChildCount = 0;

		Debug.Log ("bullet" + GameManager.Instance.currBulletGrade);
		switch(GameManager.Instance.currBulletGrade)
		{
			case GameManager.bulletGrade.STONE:
			{
				for(int i = 0; i < bulletKindMax; ++i)
				{
					if(i == 4){
						bulletModels.GetChild(i).gameObject.SetActive(true);
					}
					else{
						bulletModels.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
			case GameManager.bulletGrade.MACE:
			{
				for(int i = 0; i < bulletKindMax; ++i)
				{
					if(i == 3){
						bulletModels.GetChild(i).gameObject.SetActive(true);
					}
					else{
						bulletModels.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
			case GameManager.bulletGrade.WEIGHT:
			{
				for(int i = 0; i < bulletKindMax; ++i)
				{
					if(i == 0){
						bulletModels.GetChild(i).gameObject.SetActive(true);
					}
					else{
						bulletModels.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
			case GameManager.bulletGrade.FRUIT:
			{
				Transform bulletGradeTransform = bulletModels.Find("fruit");
				for(int i = 0; i < bulletKindMax; ++i)
				{
					bulletModels.GetChild(i).gameObject.SetActive(false);
				}
				// The group is re-enabled after the loop above hid it along with every other
				// child.
				bulletGradeTransform.gameObject.SetActive(true);
				
				int bulletRandomMax = bulletGradeTransform.childCount;
				randomBulletNum = Random.Range(0, bulletRandomMax);
				bulletGradeTransform.GetChild(randomBulletNum).gameObject.SetActive(true);
				for(int i = 0; i < bulletRandomMax; ++i)
				{
					if(i != randomBulletNum)
					{
						bulletGradeTransform.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
			case GameManager.bulletGrade.TOOL:
			{
				Transform bulletGradeTransform = bulletModels.Find("tool");
				for(int i = 0; i < bulletKindMax; ++i)
				{
					bulletModels.GetChild(i).gameObject.SetActive(false);
				}
				bulletGradeTransform.gameObject.SetActive(true);
				
				int bulletRandomMax = bulletGradeTransform.childCount;
				randomBulletNum = Random.Range(0, bulletRandomMax);
				bulletGradeTransform.GetChild(randomBulletNum).gameObject.SetActive(true);
				for(int i = 0; i < bulletRandomMax; ++i)
				{
					if(i != randomBulletNum)
					{
						bulletGradeTransform.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
			case GameManager.bulletGrade.EGG:
			{
				for(int i = 0; i < bulletKindMax; ++i)
				{
					if(i == 1){
						bulletModels.GetChild(i).gameObject.SetActive(true);
					}
					else{
						bulletModels.GetChild(i).gameObject.SetActive(false);
					}
				}
				break;
			}
		}
	}
	/// <summary>
	/// BOMB always uses 10 regardless of level; otherwise speed comes from the level table and is
	/// scaled down by the first item slot, e.g. level 2 with STONE gives 21 × 0.6 = 12.6.
	/// </summary>
	void SetBulletSpeed()
	{
		slingshotLevel = DataManager.Instance.GetWeaponLevel((int)GameManager.Instance.currBulletGrade);
		if(GameManager.Instance.currBulletOption == GameManager.bulletOption.BOMB)
		{
			bulletSpeed = 10.0f;
		}
		else
		{
			bulletSpeed = bulletSpeeds[slingshotLevel];
			if(GameManager.Instance.itemSlot1 == GameManager.bulletGrade.STONE)
			{
				bulletSpeed = bulletSpeed * 0.6f;
			}
			else if(GameManager.Instance.itemSlot1 == GameManager.bulletGrade.WEIGHT ||
					GameManager.Instance.itemSlot1 == GameManager.bulletGrade.MACE)
			{
				bulletSpeed = bulletSpeed * 0.7f;
			}
		}
	}
	/// <summary>
	/// Activates either the "player" or "Annie" sibling depending on DataManager.Character (0
	/// selects "player"), then refreshes the held model and speeds.
	/// </summary>
	public void InitCharacter()
	{
		if(DataManager.Instance.Character == 0)
		{
			transform.parent.FindChild("player").gameObject.SetActive(true);
			transform.parent.FindChild("Annie").gameObject.SetActive(false);
		}
		else
		{
			transform.parent.FindChild("player").gameObject.SetActive(false);
			transform.parent.FindChild("Annie").gameObject.SetActive(true);	
		}
		
		InitBulletModel();
		SetBulletSpeed();
		// Reload animation speed tiers mirror the reload wait tiers in Update.
		if(slingshotLevel == 0)
		{
			reloadSpeed = 0.584f;
		}
		else if(slingshotLevel >= 1 && slingshotLevel < 3)
		{
			reloadSpeed = 0.667f;
		}
		else if(slingshotLevel >= 3 && slingshotLevel < 5)
		{
			reloadSpeed = 1.0f;
		}
		else if(slingshotLevel >= 5)
		{
			reloadSpeed = 2.0f;
		}
		// Shoot animation speed scales with bullet speed, e.g. 15 gives 2.25.
		thisTransform.animation["Shoot"].speed = bulletSpeed * 0.15f;
		thisTransform.animation["Reload"].speed = reloadSpeed;
	}

	/// <summary>
	/// Returns false while paused; otherwise option 0 needs clipCounts above 0 and PIERCE, SHOT and
	/// BOMB need their entries 2, 1 and 4 of bulletCounts above 0.
	/// </summary>
	bool bCanShoot()
	{
		bool bShoot = false;
		if(GameManager.Instance.gamePausing == true)
		{
			return false;
		}
		
		if((GameManager.Instance.currBulletOption == GameManager.bulletOption.NULL && GameManager.Instance.clipCounts > 0) ||
		   (GameManager.Instance.currBulletOption == GameManager.bulletOption.PIERCE && GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.PIERCE] > 0) ||
		   (GameManager.Instance.currBulletOption == GameManager.bulletOption.SHOT && GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.SHOT] > 0) ||
		   (GameManager.Instance.currBulletOption == GameManager.bulletOption.BOMB && GameManager.Instance.bulletCounts[(int)GameManager.bulletOption.BOMB] > 0))
		{
			bShoot = true;
		}
		
		return bShoot;
	}

	/// <summary>
	/// Spends one round of the current option: option 0 also drains the clip and requests a reload
	/// when the clip empties, while other options are logged, counted as skill use and saved to
	/// DataManager at index option − 1.
	/// </summary>
	void BulletCountDown()
	{
		if(GameManager.Instance.bulletCounts[(int)GameManager.Instance.currBulletOption] > 0)
		{
			// Only runs when the count is above 0, so counts never go negative here.
			GameManager.Instance.bulletCounts[(int)GameManager.Instance.currBulletOption]--;
			if(GameManager.Instance.currBulletOption == GameManager.bulletOption.NULL)
			{
				GameManager.Instance.clipCounts--;
			}
			if(GameManager.Instance.currBulletOption != GameManager.bulletOption.NULL)
			{
				GameManager.Instance.logBullet((int)GameManager.Instance.currBulletOption - 1);
			}
			if(GameManager.Instance.currBulletOption != GameManager.bulletOption.NULL)
			{
				GameManager.Instance.skillUsedCount++;
			}
			
			if((int)GameManager.Instance.currBulletOption > 0)
			{
				DataManager.Instance.setBulletCounts((int)GameManager.Instance.currBulletOption - 1, GameManager.Instance.bulletCounts[(int)GameManager.Instance.currBulletOption]);
			}
			if(GameManager.Instance.currBulletOption == GameManager.bulletOption.NULL)
			{
				if(DataManager.Instance.clipLevel >= 0 && GameManager.Instance.clipCounts <= 0)
				{
					GameManager.Instance.startReload();
				}
				else
				{
					return;
				}
			}
		}
		else
		{
			// no bullets left
			if(GameManager.Instance.currBulletOption == GameManager.bulletOption.NULL && GameManager.Instance.bulletCounts[(int)GameManager.Instance.currBulletOption] <= 0)
			{
				// An empty basic option opens the bullet purchase prompt.
				UIGameController.Instance.showBuyBullets();
				if(DataManager.Instance.buyAutoPoped != 0 || DataManager.Instance.clipLevel >= 3)
				{
					return;
				}
			}

		}
	}
	/// <summary>
	/// Mirrors the held model onto a spawned projectile by showing only child randomBulletNum; the
	/// prefab must have at least that many children.
	/// </summary>
	GameObject SetRandomShoot(GameObject _cloneBullet)
	{
		_cloneBullet.transform.GetChild(randomBulletNum).gameObject.SetActive(true);
		int childCount = _cloneBullet.transform.childCount;
		for(int i = 0; i < childCount; ++i)
		{
			if(i != randomBulletNum)
			{
				_cloneBullet.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		return _cloneBullet;
	}
	/// <summary>
	/// Does nothing while bWolfStarted is set; otherwise a mouse press, a new touch, or a dragged
	/// touch repeating at a level-based interval counts as a tap.
	/// </summary>
	void ShootTarget()
	{
		if(GameManager.Instance.bWolfStarted == true)
		{
			return;
		}
		int currSlingshotLevel = DataManager.Instance.GetWeaponLevel((int)GameManager.Instance.currBulletGrade);
		bool bMouseTouch = Input.GetMouseButtonDown(0);
		if(Input.touchCount == 1)
		{
			Touch startTouch = Input.GetTouch(0);
			if(startTouch.phase == TouchPhase.Began)
			{
				bMouseTouch = true;
				touchTime = Time.time;
			}
			else if(startTouch.phase == TouchPhase.Moved)
			{
				// Drag repeat interval shrinks with level: 0.3 × (6 − level) / 6, so level 0 waits
				// 0.3 s and level 5 waits 0.05 s.
				if(Time.time - touchTime > 0.3f * ((6- currSlingshotLevel) / 6.0f))
				{
					touchTime = Time.time;
					bMouseTouch = true;
				}
			}
		}
		if(bMouseTouch == true)
		{
			RaycastHit rayHit = new RaycastHit();
			RaycastHit nguiHit = new RaycastHit();
			Vector3 mousePos = Input.mousePosition;
			Ray ray  =  Camera.main.ScreenPointToRay ( mousePos ); 
			Ray nguiRay  =  ngui.transform.FindChild("Camera").camera.ScreenPointToRay ( mousePos ); 
			// Nothing happens unless the scene ray hits a collider; a hit on a UI-tagged collider
			// through the NGUI camera then swallows the tap.
			if (Physics.Raycast(ray, out rayHit, float.PositiveInfinity))
			{
				if(Physics.Raycast(nguiRay, out nguiHit, float.PositiveInfinity) && 
				   nguiHit.collider.tag == "UI")
				{
					
				}
				else
				{
					// Checks run in priority order: lost sheep, pet, item, materials, then
					// shooting, so tapping an object never also fires.
					if(rayHit.collider.tag == "sheep" &&
					   rayHit.collider.transform.GetComponent<MySheepManager>().currState == MySheepManager.sheepState.LOST)
					{
						GameManager.Instance.addExtraBullets(1);
						GameManager.Instance.p_saveSheep.Value++;
						DataManager.Instance.rescueTotal++;
						rayHit.collider.gameObject.GetComponent<MySheepManager>().bBack = true;
						rayHit.collider.gameObject.GetComponent<MySheepManager>().changeSheepToBack();
						SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.SHEEP_BACK, 0.5f, 1.0f);
						// Effect is lifted 0.5 and pulled 1 toward the camera side on z from the
						// hit point.
						Vector3 pos = rayHit.point;
						pos.y = pos.y + 0.5f;
						pos.z = pos.z - 1.0f;
						EffectManager.Instance.ShowEffect(EffectManager.EFFECT.SHEEP_TOUCH, pos);
					}
					else if(rayHit.collider.tag == "pet" )
					{
						if( rayHit.collider.transform.GetComponent<PetManager>().curState == PetManager.petState.READY)
						{
							UIGameController.Instance.Slot3Select();  
						}
						else if(rayHit.collider.transform.GetComponent<PetManager>().curState == PetManager.petState.NEWPET)
						{
							
							UIGameController.Instance.Slot3Select();  
						}
					}
					else if(rayHit.collider.tag == "item" && 
					        rayHit.collider.transform.GetComponent<ItemScript>().bAniStart == false)
					{
						// Marks the item touched and bumps its usage counter; the radio is ignored
						// while radio mode is already on.
						int itemIndex = rayHit.collider.transform.GetComponent<ItemScript>().itemKind;
						switch(itemIndex)
						{
							case 0: // get bullet
							{
								SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.ITEM_BULLET);
								rayHit.collider.transform.GetComponent<ItemScript>().bItemTouched = true;
								GameManager.Instance.useItemAddAmmoCount++;
								break;
							}
							case 1: //whistle
							{
								SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.ITEM_WHISTLE);
								rayHit.collider.transform.GetComponent<ItemScript>().bItemTouched = true;
								GameManager.Instance.useItemCallSheepCount++;
								break;
							}
							case 2:	// power up
							{
								SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.ITEM_POWERUP);
								rayHit.collider.transform.GetComponent<ItemScript>().bItemTouched = true;
								GameManager.Instance.useItemPowerupCount++;
								break;
							}
							case 3: // radio
							{
								if(GameManager.Instance.bOnRadioMode == false)
								{
									rayHit.collider.transform.GetComponent<ItemScript>().bItemTouched = true;
									GameManager.Instance.useItemRadioCount++;
								}
								break;
							}
							case 4: // coin
							{
								rayHit.collider.transform.GetComponent<ItemScript>().bItemTouched = true;
								GameManager.Instance.useItemBigCoinCount++;
								break;
							}
						}
					}
					else if(rayHit.collider.tag == "materials" && 
					        rayHit.collider.transform.GetComponent<materialScript>().isTouched == false)
					{
						rayHit.collider.transform.GetComponent<materialScript>().isTouched = true;
					}
					else if(bCanShoot() == false 
					        && GameManager.Instance.bPopup == false && currState != playerState.REROAD)
					{
						print("r1");
						GameManager.Instance.skillCheckBuy();
					}
	 				else if(bCanShoot() == true 
	 				        && GameManager.Instance.bPopup == false && currState != playerState.REROAD)
					{
						print("r2");
						currState = playerState.ATTACK;
 						// Ammo is spent before the projectile spawns, so an empty clip starts
 						// reloading on this same shot.
 						BulletCountDown();
 						thisTransform.animation.Play("Shoot");
 						SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.SHOOT);
						targetPos = rayHit.point;
						
						int currBulletType = (int)GameManager.Instance.currBulletGrade;
						GameObject _cloneBullet = Instantiate(bullet[currBulletType], bulletSpwan.transform.position, bulletSpwan.transform.rotation) as GameObject;
						if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT ||
						   GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL)
						{
							// FRUIT and TOOL projectiles carry the held model's index so the
							// flying bullet matches.
							_cloneBullet = SetRandomShoot(_cloneBullet);
							_cloneBullet.GetComponent<BulletManager>().randomShootIndex = randomBulletNum;
						}
						Vector3 bulletDir = (targetPos - _cloneBullet.transform.position).normalized;
						// Slerp clamps t to 1, so t = 100 sets the rotation straight to the aim
						// direction.
						_cloneBullet.transform.rotation = Quaternion.Slerp(_cloneBullet.transform.rotation, Quaternion.LookRotation(bulletDir), 100);
						_cloneBullet.transform.GetComponent<BulletManager>().bombTargetPos = targetPos;
						_cloneBullet.transform.GetComponent<BulletManager>().shootDir = bulletDir;
						
						if(bBiggerItemMode == true)
						{
							_cloneBullet.transform.GetComponent<BulletManager>().bBiggerItemMode = true;
						}
						
                        // Y is zeroed so the player only turns horizontally; velocity then follows
                        // the player's forward, so bullets travel level rather than along the full
                        // aim vector.
                        Vector3 playerShootDir = bulletDir;
						playerShootDir.y = 0;
                        thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, Quaternion.LookRotation(playerShootDir), 100);
                        
                        _cloneBullet.rigidbody.velocity = thisTransform.TransformDirection(Vector3.forward * bulletSpeed);

                        // SHOT adds two more projectiles aimed 2 units left and right of the
                        // target on x, launched with a ±0.1 sideways offset in the player's local
                        // space.
                        if(GameManager.Instance.currBulletOption == GameManager.bulletOption.SHOT)
                       {
                          GameObject _sub1Bullet = Instantiate(bullet[currBulletType], bulletSpwan.transform.position, bulletSpwan.transform.rotation) as GameObject;
                          GameObject _sub2Bullet = Instantiate(bullet[currBulletType], bulletSpwan.transform.position, bulletSpwan.transform.rotation) as GameObject;

						    if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT ||
							   GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL)
							{
								_sub1Bullet = SetRandomShoot(_sub1Bullet);
								_sub2Bullet = SetRandomShoot(_sub2Bullet);
								_sub1Bullet.GetComponent<BulletManager>().randomShootIndex = randomBulletNum;
								_sub2Bullet.GetComponent<BulletManager>().randomShootIndex = randomBulletNum;
							}
                          Vector3 deltaPos1 = targetPos;  
                          Vector3 deltaPos2 = targetPos;  
						  deltaPos1.x -= 2.0f;
						  deltaPos2.x += 2.0f;

						  
                          Vector3 sub1ShootDir = (deltaPos1 - _sub1Bullet.transform.position).normalized;
                          Vector3 sub2ShootDir = (deltaPos2 - _sub2Bullet.transform.position).normalized;
                          _sub1Bullet.transform.rotation = Quaternion.Slerp(_sub1Bullet.transform.rotation, Quaternion.LookRotation(sub1ShootDir), 100);
                          _sub2Bullet.transform.rotation = Quaternion.Slerp(_sub2Bullet.transform.rotation, Quaternion.LookRotation(sub2ShootDir), 100);
                          _sub1Bullet.transform.GetComponent<BulletManager>().shootDir = sub1ShootDir;
						  _sub2Bullet.transform.GetComponent<BulletManager>().shootDir = sub2ShootDir;

						  if(bBiggerItemMode == true)
						  {
								_sub1Bullet.transform.GetComponent<BulletManager>().bBiggerItemMode = true;
								_sub2Bullet.transform.GetComponent<BulletManager>().bBiggerItemMode = true;
						  }
                          _sub1Bullet.rigidbody.velocity = thisTransform.TransformDirection((Vector3.forward  + new Vector3(-0.1f,0.0f,0.0f)) * bulletSpeed) ;
                          _sub2Bullet.rigidbody.velocity = thisTransform.TransformDirection((Vector3.forward  + new Vector3(0.1f,0.0f,0.0f)) * bulletSpeed);
                            
                          // Each of the three bullets keeps references to the other two.
                          _cloneBullet.transform.GetComponent<BulletManager>().shotBullet_1 = _sub1Bullet;
                          _cloneBullet.transform.GetComponent<BulletManager>().shotBullet_2 = _sub2Bullet;
                           _sub1Bullet.transform.GetComponent<BulletManager>().shotBullet_1 = _cloneBullet;
                           _sub1Bullet.transform.GetComponent<BulletManager>().shotBullet_2 = _sub2Bullet;
                           _sub2Bullet.transform.GetComponent<BulletManager>().shotBullet_1 = _cloneBullet;
                           _sub2Bullet.transform.GetComponent<BulletManager>().shotBullet_2 = _sub1Bullet;
                       }
                   }

				}
			}		
		}	
	}
}
