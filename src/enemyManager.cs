/*
 * Runs one enemy from spawn to removal. Start builds its health bar, sets stats and sends it
 * toward targetPos, except kind 4, which waits to drop straight down. Each frame, Update rerolls
 * whether the enemy can be hit and applies damage when other code sets bHit and hitDamage. It also
 * reacts to the GameManager modes: the pet skill stuns, and radio, bonus or special wave send
 * enemies away. Trigger contacts turn it back at its own target, remove it at a Respawn trigger,
 * or slow it at a fence. The removal paths update GameManager's destroyed, injured or killed
 * counters before or after Destroy.
 */
using UnityEngine;

public class enemyManager : MonoBehaviour {
	/// <summary>
	/// GOTOHOUSE moves toward targetPos, RUNAWAY moves back toward spwanPos (kind 4 moves upward
	/// instead), and HITED means the enemy is dying and waiting to be removed.
	/// </summary>
	public enum state
	{
		GOTOHOUSE,
		RUNAWAY,
		HITED,
		PAUSED,
	};
	//========
	public Vector3 targetPos;
	/// <summary>
	/// Non-4 enemies retreat toward this point; for kind 4, its height is the line above which the
	/// enemy is removed.
	/// </summary>
	public Vector3 spwanPos;
	//========
	public int enemyKind;
	public int enemyLevel;
	/// <summary>
	/// Taken once in Start from the current bullet option; BOMB or PIERCE makes every frame's hit
	/// roll succeed.
	/// </summary>
	public GameManager.bulletOption hitBulletKind;
	public Vector3 hitDir;
	/// <summary>
	/// Compared with TargetPosScript.targetNum, so only this enemy's own target trigger turns it
	/// back.
	/// </summary>
	public int targetNum;
	/// <summary>
	/// Subtracted once for each frame in which bHit is set and bCanHit holds.
	/// </summary>
	public float hitDamage;
	/// <summary>
	/// Other code sets bHit and Update clears it after one pass; bCanHit is recomputed every frame;
	/// bKidnap marks an enemy carrying a sheep.
	/// </summary>
	public bool bHit, bKidnap, bCanHit;
	//========
	private bool bStartPetSkillMode;
	/// <summary>
	/// Latch so the bonus, special-wave or radio retreat fires once per mode period and the return
	/// to the target runs once when all three end.
	/// </summary>
	private bool bStartRadioMode;
	/// <summary>
	/// Alternates the direction of the stun shake.
	/// </summary>
	private bool bStunFlip;
	/// <summary>
	/// Makes the drop without a helicopter shadow happen only once.
	/// </summary>
	private bool bSWATDown;
	/// <summary>
	/// A red hit tint is showing and must be reverted 0.1 seconds after startTime.
	/// </summary>
	private bool bHitColor;
	public state currState;
	//========

	//========
	private float startTime;
	private float timeSinceHit;
	public bool bHitByDogs;
	public GameObject healthBarPrefab;
	public GameObject healthBarObj;
	public HealthBarManager healthBarScript;

	/// <summary>
	/// Base health; SetEnemyStat scales it by level to set the bar's max health.
	/// </summary>
	public float wolfHP;
	public float speedRate;
	public float speed;
	public float aniSpdRate;
	/// <summary>
	/// Destroyed together with this enemy when it escapes while kidnapping.
	/// </summary>
	public GameObject kidnappedSheep;
	public GameObject helgiShadowPrefab;
	/// <summary>
	/// Created only for the first kind-4 enemy alive at once; the others drop when
	/// GameManager.bHelgiStop is set.
	/// </summary>
	private GameObject helgiShadow;
	/// <summary>
	/// True when one hit's damage is at least base wolfHP; passed to GameManager.hitEnemy on
	/// removal.
	/// </summary>
	private bool bFullKill;
	private float wolfHPtemp;					//Stunning (temporary)
	private float speedTemp;					//Slowdown (temporary)
	private float slowdownTime;					//Slowdown (time)
	private bool isSlowdown;					//Slowdown (check)
	
	/// <summary>
	/// Index 0 is the day skin and 1 the night skin; for kinds 1 and 4, indices 2 and 3 are the
	/// second part's day and night skins.
	/// </summary>
	public Texture2D[] skinTextures;
	/// <summary>
	/// Counts stunned frames; the position shakes on every third one.
	/// </summary>
	private int iStunCount;

	/// <summary>
	/// Read from the first child material in Start and restored after the red hit tint.
	/// </summary>
	private Color32 originColor;
	/// <summary>
	/// Last movement direction, reused to restart motion after a stun ends.
	/// </summary>
	private Vector3 preMoveDir;

	/// <summary>
	/// Child path of the night goggles, which kind 4 shows only with the night skin.
	/// </summary>
	private string nightVisionPath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/night gogle";

	void OnTriggerEnter(Collider _col) 
	{
		// Only this enemy's own target counts, and only while heading in, so a retreating enemy
		// passing targets is not affected.
		if (_col.tag == "targetPos" && _col.transform.GetComponent<TargetPosScript>().targetNum == this.targetNum) 
		{
			if(this.currState == state.GOTOHOUSE)
			{
				RunAway();
			}
		}

		else if (_col.tag == "Respawn" && currState == state.RUNAWAY) {
			// An enemy counts as injured if it lost any health before escaping.
			if(healthBarScript.currHealth < healthBarScript.maxHealth)
			{
				GameManager.Instance.injuredEnemyCount++;
			}
			// Unity's Destroy takes effect at the end of the frame, so the counter and sheep lines
			// below still run.
			Destroy(this.gameObject);
			GameManager.Instance.destroyedEnemyCount++;
			if (bKidnap) 
			{
				Destroy(kidnappedSheep);
			}
		}

		//Stunning(Fence)
		if ((_col.tag == "fence") && (transform.name != "wolf_swat(Clone)")) {
			speedTemp = speed;
			wolfHPtemp = wolfHP;
			// Fence level values other than 1 to 3 leave the enemy untouched.
			switch(DataManager.Instance.Fence)
			{
			case 1:		//Level 1
				speed -= speedTemp*0.2f;
				slowdownTime = 3;
				isSlowdown = true;
				break;
			case 2:		//Level 2
				speed -= speedTemp*0.4f;
				slowdownTime = 3;
				isSlowdown = true;
				break;
			case 3:		//Level 3
				speed -= speedTemp*0.4f;
				slowdownTime = 3;
				isSlowdown = true;
				// Level 3 also deals 15% of base wolfHP (not max health), so wolfHP 10 loses 1.5.
				healthBarScript.currHealth -= wolfHPtemp*0.15f;
				break;
			default:
				break;
			}
		}
	}
	void Start () {
		CharacterController.Instance.SetCharacter();
		bHit = false;
		bKidnap = false;
		bCanHit = true;
		bStartPetSkillMode = false;
		bStunFlip = false;
		iStunCount = 0;
		helgiShadow = null;
		bSWATDown = false;
		bHitColor = false;

		bHitByDogs = false;
		bFullKill = false;
		speedTemp = speed;
		wolfHPtemp = wolfHP;

		currState =  state.GOTOHOUSE;
		hitBulletKind = GameManager.Instance.currBulletOption;
		// The health bar must exist before SetEnemyStat, which writes its health values.
		healthBarObj = Instantiate(healthBarPrefab, this.transform.position, this.transform.rotation) as GameObject;
		healthBarScript = healthBarObj.GetComponent<HealthBarManager>();
		healthBarScript.enemyObj = this.gameObject;

		SetEnemyStat();

		// currSWATNum counts live kind-4 enemies, and the removal paths decrement it; only the
		// first one gets a helicopter shadow.
		if (enemyKind == 4) 
		{
			GameManager.Instance.currSWATNum++;
			if(GameManager.Instance.currSWATNum <= 1)
			{
				helgiShadow = Instantiate(helgiShadowPrefab, GameManager.Instance.heliRespwan.position, helgiShadowPrefab.transform.rotation) as GameObject;
			}
		} 
		else {
			Vector3 moveDir = (targetPos- this.transform.position).normalized;
			preMoveDir = moveDir;
			// Quaternion.Slerp clamps t to 1, so a t of 100 snaps the enemy straight to face
			// moveDir.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(moveDir), 100);
			if (GameManager.Instance.currentGameMode == GameManager.gameMode.TUTORIAL) 
			{
				// Tutorial enemies spawn standing still.
				this.rigidbody.velocity = moveDir * 0;
			} else 
			{
				this.rigidbody.velocity = moveDir * speed;
			}

		}
	}
	


	// Update is called once per frame
	void Update () {
		if (enemyKind == 4) 
		{
			// Kind 4 drops when its shadow reports bDropSWAT, which is cleared so the drop is not
			// repeated; without a shadow it drops once GameManager.bHelgiStop is true.
			if( currState == state.GOTOHOUSE)
			{
				if(helgiShadow != null)
				{
					if(helgiShadow.GetComponent<HelgiScript>().bDropSWAT == true)
					{
						MoveSWAT();
						helgiShadow.GetComponent<HelgiScript>().bDropSWAT = false;
					}
				}
				else {
					if (bSWATDown == false && GameManager.Instance.bHelgiStop == true) {
						MoveSWAT();
						bSWATDown = true;
					}
				}
			}
		}

		//Slowdown(lobby)
		if(isSlowdown == true)
		{
			// Only the speed field is restored here; the rigidbody velocity picks it up at the
			// next place that assigns velocity from speed.
			slowdownTime -= Time.deltaTime;
			if(slowdownTime <= 0)
			{
				speed = speedTemp;
				slowdownTime = 3;
				isSlowdown = false;
			}
		}
		// Called every frame, so the skin follows the day/night flag as soon as it changes.
		ChangeSkin();

		int hitRoll;

		//==================================================
		//Calculate whether the wolf can be hitted or not
		if (enemyKind == 1)
		{
			// Random.Range(0, 100) on ints gives 0 to 99, so kind 1 is hittable on 81 to 99 (19%)
			// and other kinds on 11 to 99 (89%).
			hitRoll = Random.Range(0, 100);
			if (hitRoll > 80) {
				bCanHit = true;
			} else {
				bCanHit = false;
			}
		} else {
			hitRoll = Random.Range(0, 100);
			if(hitRoll > 10)
			{
				bCanHit = true;
			}
			else{
				bCanHit = false;
			}
		}

		// These modes and items override the roll, so every hit connects.
		if (hitBulletKind == GameManager.bulletOption.BOMB 
		    || hitBulletKind == GameManager.bulletOption.PIERCE 
		    || GameManager.Instance.bDogsLive == true 
		    || GameManager.Instance.bOnPetSkillMode == true
		    || GameManager.Instance.bOnRadioMode == true
		    || PlayerController.Instance.bBiggerItemMode == true) {

			bCanHit = true;
		}

		if (bKidnap) {
			bCanHit = true;
		}
		//=============================================

		//=============================================
		//Destroy Enemy
		if (enemyKind == 4 && currState == state.RUNAWAY) {
			// A retreating kind 4 leaves upward and is removed once it rises above its spawn
			// height.
			if (this.transform.position.y > spwanPos.y) {
				if(healthBarScript.currHealth < healthBarScript.maxHealth)
				{
					GameManager.Instance.injuredEnemyCount++;
				}
				Destroy (this.gameObject);
				GameManager.Instance.destroyedEnemyCount++;
				GameManager.Instance.currSWATNum--;
				if (bKidnap) 
				{
					Destroy(kidnappedSheep);
				}
			}
		}
		//=============================================

		//=============================================
		//if the Enemy is Hited
		if (currState == state.HITED) {
			timeSinceHit = Time.time - startTime;
			// A non-4 enemy lies dead for 0.8 seconds before removal; kind 4 is removed once it
			// has risen above its spawn height.
			if (enemyKind != 4) {
				if (timeSinceHit >= 0.8f) {
					GameManager.Instance.destroyedEnemyCount++;
					GameManager.Instance.killedEnemyCount++;
					GameManager.Instance.p_hitWolfNum.Value++;
					DataManager.Instance.killWolfTotal++;
					GameManager.Instance.hitEnemy(enemyKind, bHitByDogs, bFullKill);
					Destroy (this.gameObject);
				}
			} 
			else {
				if(this.transform.position.y > spwanPos.y)
				{
					GameManager.Instance.destroyedEnemyCount++;
					GameManager.Instance.killedEnemyCount++;
					GameManager.Instance.p_hitWolfNum.Value++;
					DataManager.Instance.killWolfTotal++;
					GameManager.Instance.hitEnemy(enemyKind, bHitByDogs, bFullKill);
					GameManager.Instance.currSWATNum--;
					Destroy (this.gameObject);
				}

			}
		}
		//=============================================

		//==================================================================
		//EndGame 
		if (GameManager.Instance.currState == GameManager.gameState.GAMEOVER
			|| GameManager.Instance.currState == GameManager.gameState.MENU) 
		{
			Destroy (this.gameObject);		
		}
		//==================================================================

		//==============================
		//OOOOO  Hit the Wolf O_O O_O O_O 
		if (bHit) {
			// bHit is cleared at the end of this block, so each externally set hit is handled
			// once.
			healthBarObj.GetComponent<HealthBarManager>().bHit = true;

			if (healthBarScript.currHealth != 0) {
				if (bCanHit) {
					startTime = Time.time;
					healthBarScript.currHealth -= hitDamage;

					// Compares against base wolfHP, not the level-scaled max; with wolfHP 10 at
					// level 2 (max 20), a 10-damage hit is a full kill yet leaves 10 health.
					if (hitDamage >= wolfHP) {
						bFullKill = true;
					}

					ScoreManager.Instance.CheckCombo(true, enemyKind, (int)healthBarScript.currHealth);
					bHitColor = true;
					SetHitColor();
				}

				//If wolf dies, start animation
				if (healthBarScript.currHealth <= 0) {
					ScoreManager.Instance.AddScore(enemyKind);
					DataManager.Instance.AddKillMoney(enemyKind);

					ScoreManager.Instance.GetCoin("wolf", enemyKind);
					// Must follow GetCoin, which sets the p_getCoin value added here.
					GameManager.Instance.coinInPlay += ScoreManager.Instance.p_getCoin.Value;
					UIGameController.Instance.shiningCoins = DataManager.Instance.getWolfMoney(enemyKind);
					UIGameController.Instance.GetCoinAnimation();

					// Restarts the timer so the 0.8-second removal delay counts from death.
					startTime = Time.time;
					HitAway();
					currState = state.HITED;

					if (GameManager.Instance.currentGameMode == GameManager.gameMode.TUTORIAL) {
						GameManager.Instance.tutorWolfAlive = false;
					}

					materialManager.Instance.RandomMaterial(this.transform.position);

					if (bKidnap) {
						// The dead enemy drops its sheep, so the warning tint goes back to normal.
						bKidnap = false;
						ChangeWarningColor();
					}

					if (enemyKind == 4) {
						animation.Play("die");
					} else {
						animation.Play("Dead");
					}
					
					if(enemyKind == 3 || enemyKind == 5)//Boss or HappyWeddingBoss
					{					
						SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BOSSWOLF_DIE, 1, 1);
					}
					else
					{
						SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.WOLF_DIE, 1, 1);
					}

					if(enemyKind == 5)
					{
						ItemManager.Instance.gainBossItem(transform.position);
						ItemManager.Instance.bCurrItemExist = true;
					}
				} else {
					// Only the killing hit is credited to the dogs; a hit that doesn't kill clears
					// the flag.
					bHitByDogs = false;
				}
			}
			bHit = false;
		} else {
			if(bHitColor){
				timeSinceHit = Time.time - startTime;
				// The red tint lasts about 0.1 seconds after the last damaging hit.
				if (timeSinceHit > 0.1f) {
					BackToOriginColor();
					bHitColor = false;
				}
			}
		}
		//================================

		//===============================================
		//OOOOO Kidnap AND Playing Animaion of kidnap O_O
		if (bKidnap) {
			// The catch animation and the warning tint are replayed every frame while the enemy
			// carries a sheep.
			ChangeWarningColor();
			bCanHit = true;
			if (enemyKind == 4) 
			{
				animation.Play("catch");
			} 
			else{
				transform.animation.Play("Catch");
			}
		}
		//===============================================
		//OOOOO Display the Wolf's Health Bar OOO
		healthBarObj.transform.position = Camera.main.WorldToViewportPoint(this.transform.position);
		Vector3 barPos = healthBarObj.transform.position;
		barPos.y += 0.13f;
		healthBarObj.transform.position = barPos;
		//===============================================
		//===============================================
		//==============================
		//OOOOO  STUN THE WOLF : PetSkill O_O O_O O_O 
		//=====================================================
		if (currState != state.HITED && GameManager.Instance.bOnPetSkillMode == true) 
		{
			bStartPetSkillMode = true;
			StunWolf();
		} 
		else if (bStartPetSkillMode == true && GameManager.Instance.bOnPetSkillMode == false) 
		{

			if (currState == state.GOTOHOUSE) 
			{
				this.rigidbody.velocity = preMoveDir * speed;
				if(enemyKind == 4)
				{
					animation.Play("idle");
				}else {
					animation.Play("Move");

				}

			} else if (currState == state.RUNAWAY) 
			{

				this.rigidbody.velocity = preMoveDir * speed;
				if (bKidnap) {
					PlayKidnapAni();
				} else {
					if (enemyKind == 4) {
						animation.Play("idle");
					} else {
						animation.Play("Move");
					}
				}

			}
			
			iStunCount = 0;
			bStartPetSkillMode = false;
		}
		//=====================================================

		//===============================
		//OOOOOOO DAY/HEART_FORCE MODE OOO
		//=====================================================
		if (currState != state.HITED && GameManager.Instance.bInBonus == true && bStartRadioMode == false) 
		{
			bStartRadioMode = true;
			if(currState == state.GOTOHOUSE && bKidnap == false && enemyKind != 5)
			{
				RunAway();
				if(enemyKind == 4)
				{
					animation.Play("idle");
				}
				else {
					animation.Play("Move");
				}
			}
		}
		else if (currState != state.HITED && GameManager.Instance.bInSpecialWave == true && bStartRadioMode == false) 
		{
			bStartRadioMode = true;
			if(currState == state.GOTOHOUSE && bKidnap == false && enemyKind != 5)
			{
				RunAway();
				if(enemyKind == 4)
				{
					animation.Play("idle");
				}
				else {
					animation.Play("Move");
				}
			}
		}
		else if (currState != state.HITED && GameManager.Instance.bOnRadioMode == true && bStartRadioMode == false) 
		{

			bStartRadioMode = true;
			// Counted for every enemy that enters the radio latch, whether or not it turns back.
			GameManager.Instance.frightenCount++;
			if (currState == state.GOTOHOUSE && bKidnap == false && enemyKind != 5) 
			{
				RunAway();
				if(enemyKind == 4)
				{
					animation.Play("idle");
				}
				else {
					animation.Play("Move");
				}
			} 

		} 
		else if (bStartRadioMode == true && GameManager.Instance.bOnRadioMode == false && GameManager.Instance.bInBonus == false  && GameManager.Instance.bInSpecialWave == false ) 
		{
			// After all three modes end, any enemy still in RUNAWAY heads for its target again
			// unless the pet skill holds it.
			if (GameManager.Instance.bOnPetSkillMode == false && currState == enemyManager.state.RUNAWAY) 
			{
				currState = enemyManager.state.GOTOHOUSE;
				Vector3 moveDir = (targetPos- this.transform.position).normalized;
				preMoveDir = moveDir;
				// Kind 4 keeps its rotation because it moves only vertically.
				if(enemyKind != 4)
					this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(moveDir), 100);
				this.rigidbody.velocity = moveDir * speed;
			}
			bStartRadioMode = false;
		}
	}

	/// <summary>
	/// Clip names differ only in capitalisation between kind 4 and the other kinds.
	/// </summary>
	public void PlayKidnapAni()
	{
		if (enemyKind == 4) {
			animation.Play("catch");
			
		} else {
			animation.Play("Catch");
		}
		ChangeWarningColor();
	}


	//====================================================
	//OOOOO START RADIO_MODE AND OFF the KIDNAP MODE OOOOO
	//====================================================
	public void StartRadioMode() {
		if (currState != state.HITED && GameManager.Instance.bOnRadioMode == true) {
			bKidnap = false;
			kidnappedSheep = null;
			RunAway();
			ChangeWarningColor();
			if(enemyKind == 4){
				animation.Play("idle");
			}
			else {
				animation.Play("Move");
			}

		}
	}

	//===============================================
	//OOOOO Show the WARNING COLOR When attack SHEEP
	//===============================================
	private void ChangeWarningColor() {
		string strAni = "normal_color";
		if (bKidnap) {
			strAni = "warningColor";
		}

		if (enemyKind == 0) {

			transform.FindChild("wolf_classic").animation.Play(strAni);

		} else if (enemyKind == 1) {

			transform.FindChild("wolf_classic").animation.Play(strAni);
			transform.FindChild("gili").animation.Play(strAni);

		} else if (enemyKind == 2) {

			transform.FindChild("wolf_sheep1").animation.Play(strAni);
			transform.FindChild("wolf_sheep2").animation.Play(strAni);
		
		} else if (enemyKind == 3) {

			transform.FindChild("Bip001").FindChild("Bip001 Pelvis").animation.Play(strAni);
		
		} else if (enemyKind == 4) {

			transform.FindChild("wolf_classic").animation.Play(strAni);
			transform.FindChild("swat wear").animation.Play(strAni);
		
		} 

	}

	//==============================================
	//OOOOO	Change WolfSkin depend on which stage
	//=============================================
	private void ChangeSkin() {
		int skinIndex = 0;
		// Driven by ChangeDayScript.bNightSkin; the second parts of kinds 1 and 4 use skinIndex +
		// 2.
		if (ChangeDayScript.Instance.bNightSkin) {
			skinIndex = 1;
		} 

		if(enemyKind == 0){

			transform.FindChild("wolf_classic").renderer.material.mainTexture = skinTextures[skinIndex];
		
		} else if (enemyKind == 1) {

			transform.FindChild("wolf_classic").renderer.material.mainTexture = skinTextures[skinIndex];
			transform.FindChild("gili").renderer.material.mainTexture = skinTextures[skinIndex + 2];
		
		} else if (enemyKind == 2) {

			transform.FindChild("wolf_sheep1").renderer.material.mainTexture = skinTextures[skinIndex];
			transform.FindChild("wolf_sheep2").renderer.material.mainTexture = skinTextures[skinIndex];
		
		} else if (enemyKind == 3 || enemyKind == 5) {

			transform.FindChild("Bip001").FindChild("Bip001 Pelvis").renderer.material.mainTexture = skinTextures[skinIndex];				
		
		} else if (enemyKind == 4) {

			transform.FindChild("wolf_classic").renderer.material.mainTexture = skinTextures[skinIndex];
			transform.FindChild("swat wear").renderer.material.mainTexture = skinTextures[skinIndex + 2];

			if (skinIndex ==  1) {
				transform.FindChild(nightVisionPath).gameObject.SetActive(true);
			} else {
				transform.FindChild(nightVisionPath).gameObject.SetActive(false);
			}
		}
	}

	//================================================
	//OOOOO	Stunning Wolf When Use PetSkil_WakeUp
	//================================================
	private void StunWolf() {
		// Holds the enemy still and freezes its animation. Every third frame it moves 0.03 along
		// x, alternating: the 3rd call shifts -0.03, the 6th +0.03, the 9th -0.03.
		rigidbody.velocity = new Vector3(0,0,0);
		animation.Stop();
		Vector3 shakePos = transform.position;
		Vector3 shakeOffset = new Vector3(0.03f, 0f, 0f);
		iStunCount++;
		if (iStunCount%3 == 0) 
		{
			if (bStunFlip) {
				shakePos += shakeOffset;
				bStunFlip = false;
			} else {
				shakePos -= shakeOffset;
				bStunFlip = true;
			}
		}
		transform.position = shakePos;
	}
	//========================
	//OOOOO	SetEnemyStat
	//==============================================
	private void SetEnemyStat() {

		if (enemyKind == 1) {
			// This initial value is replaced by Update's per-frame roll.
			bCanHit = false;
		}
		string aniStr = string.Empty;
		if (enemyKind == 4) 
		{
			aniStr = "idle";
		} else {
			aniStr = "Move";
		}
		// Animation playback speed follows movement speed, for example speed 4 with aniSpdRate 0.5
		// gives 2.
		transform.animation[aniStr].speed = speed	* aniSpdRate;
		transform.animation.Play(aniStr);

		// Max health is wolfHP × (1 + 0.5 × level), for example wolfHP 10 at level 2 gives 20;
		// current health starts full.
		healthBarScript.currHealth = healthBarScript.maxHealth = wolfHP + 0.5f * enemyLevel * wolfHP;
		SetOriginColor();
	}

	//==============================
	//OOOOO	MOVING SWAT WHEN HIT
	//==============================
	private void MoveSWAT() {
		// preMoveDir is recorded so the descent resumes after a stun.
		preMoveDir = Vector3.down;
		this.rigidbody.velocity = Vector3.down * speed;	
	}

	//==============================================
	//OOOOO	Change Wolf Color When Hited
	//=============================================
	private void SetHitColor() {
		// Tints every part of the kind red through the material's _Color property.
		if (enemyKind == 0) {
			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", Color.red);
		} else if (enemyKind == 1) {
			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", Color.red);
			transform.FindChild("gili").renderer.material.SetColor("_Color", Color.red);	
		} else if (enemyKind == 2) {
			transform.FindChild("wolf_sheep1").renderer.material.SetColor("_Color", Color.red);
			transform.FindChild("wolf_sheep2").renderer.material.SetColor("_Color", Color.red);
		} else if (enemyKind == 3 || enemyKind == 5) {
			transform.FindChild("Bip001").FindChild("Bip001 Pelvis").renderer.material.SetColor("_Color", Color.red);			
		}else if (enemyKind == 4) {

			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", Color.red);
			transform.FindChild("swat wear").renderer.material.SetColor("_Color", Color.red);
		}
	}

	//==========================================
	//OOOOO	Back To Origin Color
	//==========================================
	private void BackToOriginColor() {
		if (enemyKind == 0) {
			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", originColor);
		} else if (enemyKind == 1) {
			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", originColor);
			transform.FindChild("gili").renderer.material.SetColor("_Color", originColor);	
		} else if (enemyKind == 2) {
			transform.FindChild("wolf_sheep1").renderer.material.SetColor("_Color", originColor);
			transform.FindChild("wolf_sheep2").renderer.material.SetColor("_Color", originColor);
		} else if (enemyKind == 3 || enemyKind == 5) {
			transform.FindChild("Bip001").FindChild("Bip001 Pelvis").renderer.material.SetColor("_Color", originColor);			
		}else if (enemyKind == 4) {

			transform.FindChild("wolf_classic").renderer.material.SetColor("_Color", originColor);
			transform.FindChild("swat wear").renderer.material.SetColor("_Color", originColor);
		}
	}

	//==========================================
	//OOOOO	Set OriginColor of Wolf O_O
	//==========================================
	private void SetOriginColor() {
		// Only the first part's colour is read; BackToOriginColor reuses it for second parts.
		switch (enemyKind) {

			case 0:
				originColor = transform.FindChild("wolf_classic").renderer.material.GetColor("_Color");
			break;
			case 1:
				originColor = transform.FindChild("wolf_classic").renderer.material.GetColor("_Color");
			break;
			case 2:
				originColor = transform.FindChild("wolf_sheep1").renderer.material.GetColor("_Color");
			break;
			case 3:
				originColor = transform.FindChild("Bip001").FindChild("Bip001 Pelvis").renderer.material.GetColor("_Color");
			break;
			case 4:
				originColor = transform.FindChild("wolf_classic").renderer.material.GetColor("_Color");
			break;
			case 5:
				originColor = transform.FindChild("Bip001").FindChild("Bip001 Pelvis").renderer.material.GetColor("_Color");
				break;
		}
	}

	/// <summary>
	/// Kind 4 rises straight up, and the others face and move toward spwanPos. Carrying a sheep
	/// cuts speed by 20% (5 becomes 4) and slows the catch clip to match; the reduced speed stays
	/// afterward.
	/// </summary>
	private void RunAway() {
		currState = state.RUNAWAY;
		if (enemyKind == 4) {

			if (bKidnap) {
				speed *= 0.8f;
				animation["catch"].speed = speed * aniSpdRate;		
			}
			this.rigidbody.velocity = Vector3.up * speed;
			preMoveDir = Vector3.up;
		} else {
			Vector3 moveDir = (spwanPos - this.transform.position).normalized;
			preMoveDir = moveDir;
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(moveDir), 100);
			if (bKidnap) {
				speed *= 0.8f;
				transform.animation["Catch"].speed = speed * aniSpdRate;	
			}
			this.rigidbody.velocity = moveDir * speed;
		}
	}

	private void HitAway() {
		// A downward hit direction is flattened, so the corpse is not driven into the ground.
		if (hitDir.y < 0) {
			hitDir.y = 0;
		}
		if (enemyKind == 4) {
			
			// Kind 4 rises at 3 units per second until Update removes it above its spawn height;
			// other kinds fly along hitDir at 10 times its length.
			this.rigidbody.velocity = Vector3.up * 3;
		} else {
			
			this.rigidbody.velocity = hitDir * 10;
		}
	}
}
