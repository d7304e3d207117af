/*
 * Each bullet sets its power and looks from GameManager's current grade and option on Start, and
 * spawns a shadow that Update keeps 0.5 below it while spinning the bullet. For the bomb option,
 * Update detonates the bullet when it passes bombTargetPos.z or has hit an enemy, then destroys it
 * 0.1 s later. OnTriggerEnter handles enemy, fox and backWall contacts and writes damage into
 * enemyManager. Each path that destroys the bullet also destroys its shadow and calls
 * SkillCountCheck. The three bullets of a shot share one hit flag through shotBullet_1 and
 * shotBullet_2, so one hit keeps the others from breaking the combo.
 */
using UnityEngine;
using System.Collections;

public class BulletManager : MonoBehaviour {

	public GameObject effectPrefab;
	public GameObject ShadowPrefab;
	private GameObject effectObj;
	private GameObject bulletShadow;
	
	public int bulletType;
	public Vector3 hitPos; // 실제 총알 위치
	public Vector3 shootDir; // 발사 방향
	
	// 폭탄 타겟, 폭발위치
	public GameObject bomb;
	public Vector3 bombTargetPos;
	
	public float bulletPower;
	public bool bBang;
	/// <summary>
	/// Set by an enemy hit in OnTriggerEnter; Update uses it to detonate a bomb early, then clears
	/// it.
	/// </summary>
	private bool bBombHit;
	/// <summary>
	/// True once this bullet lands a counted hit; if it is still false when a bomb finishes or the
	/// bullet reaches backWall, a combo break is reported with CheckCombo(false, 0, 0).
	/// </summary>
	private bool bComboHitCheck;
	
	public GameObject shotBullet_1;
	public GameObject shotBullet_2;
	
	/// <summary>
	/// When one bullet of a shot hits an enemy it sets this on itself and both siblings, so
	/// siblings that later reach backWall do not break the combo.
	/// </summary>
	public bool bShotBulletHitCheck;
	
	/// <summary>
	/// Index of the child whose renderer is tinted and hidden for FRUIT and TOOL grades; it must be
	/// a valid child index.
	/// </summary>
	public int randomShootIndex;
	
	private Vector3 shadowPos;
	private GameManager.bulletOption bulletOption;
	private Transform thisTransform;

	/// <summary>
	/// Must be set before Start runs, because Start and SetBulletPower read it to double the scale
	/// and the power.
	/// </summary>
	public bool bBiggerItemMode;
		
	void Start () {
		
		CharacterController.Instance.SetCharacter();
		
		thisTransform = transform;
		
		// The option is cached once, so a later change in GameManager does not affect a bullet
		// already in flight.
		bulletOption = GameManager.Instance.currBulletOption;
		
		bBang = false;
		bBombHit = false;
		bComboHitCheck = false;
		bShotBulletHitCheck = false;
		
		SetBulletPower();
		
		// 그림자 생성
		shadowPos = thisTransform.position;
		shadowPos.y -= 0.5f;
		
		// Shadow scale is the prefab scale times 0.3 for EGG and 0.4 otherwise; bigger mode
		// multiplies that by 1.8, giving 0.54 or 0.72.
		bulletShadow = Instantiate(ShadowPrefab, shadowPos, ShadowPrefab.transform.rotation) as GameObject;
		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.EGG) {
			bulletShadow.transform.localScale *= 0.3f;
		}
		else {
			bulletShadow.transform.localScale *= 0.4f;
		}
		if(bBiggerItemMode) {
			thisTransform.localScale *= 2f;
			bulletShadow.transform.localScale *= 1.8f;
		}

		// 관통형 이펙트
		if(bulletOption == GameManager.bulletOption.PIERCE && gameObject != null) {
			effectObj = Instantiate(effectPrefab, thisTransform.position, effectPrefab.transform.rotation) as GameObject;
			// Hands the effect a reference to this bullet, so the effect can follow it.
			effectObj.transform.GetComponent<EffectScript>().bulletObj = gameObject;

			// 충돌체 크기 조정
			gameObject.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		}
		else if(bulletOption == GameManager.bulletOption.BOMB) {
			SetBombColor();
		}
	}
	
	void Update () {
		// 그림자
		shadowPos = thisTransform.position;
		shadowPos.y -= 0.5f;
		bulletShadow.transform.position = shadowPos;
		
		// 계란은 y축 회전
		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.EGG) {
			thisTransform.RotateAroundLocal(Vector3.up, 0.2f);		
		}
		else {
			thisTransform.RotateAroundLocal(Vector3.forward, 0.2f);		
		}
		
		// 폭탄일 경우 처리
		if(bulletOption == GameManager.bulletOption.BOMB) {
			// Detonates once on passing the target z, or on any frame in which an enemy hit set
			// bBombHit.
			if((thisTransform.position.z >= bombTargetPos.z && !bBang) || bBombHit) {
				if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.WEIGHT) {
					thisTransform.GetChild(0).renderer.enabled = false;
				}
				else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT ||
						GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL) {
					thisTransform.GetChild(randomShootIndex).renderer.enabled = false;
				}
				else {
					renderer.enabled = false;
				}
				// Enlarging the scale also enlarges the collider, so enemies inside it during the
				// remaining frames still trigger OnTriggerEnter and take bulletPower.
				rigidbody.velocity = new Vector3(0f, 0f, 0f);

				if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.STONE) {
					thisTransform.localScale = new Vector3(20f, 20f, 20f);
				}
				else {
					thisTransform.localScale = new Vector3(12f, 12f, 12f);
				}
				
				// BombEffect shifts hitPos itself, so it is refreshed from the current position
				// first.
				hitPos = thisTransform.position;
				BombEffect();
				
				bBang = true;
				bBombHit = false;
				
			}
			else if(bBang) {
				// Runs on the frame after detonation, so hits from the enlarged collider have
				// already been counted.
				if(!bComboHitCheck && !PlayerController.Instance.bBiggerItemMode) {
					ScoreManager.Instance.CheckCombo(false, 0, 0);
				}
				StartCoroutine("DestroyBomb");
				// Disabling the component stops Update from starting the coroutine again; the
				// coroutine itself keeps running.
				enabled = false;
			}
		}
	}
	
	// 0.1초 후 파괴
	IEnumerator DestroyBomb() {
		
		yield return new WaitForSeconds(0.1f);
		
		Destroy(gameObject);
		Destroy(bulletShadow);
		GameManager.Instance.SkillCountCheck();
	}
	
	
	void OnTriggerEnter(Collider _col) {
 
		// 적과 부딪혔을 경우
		if(_col.tag == "enemy" && _col.transform.GetComponent<enemyManager>().currState != enemyManager.state.HITED) {
			
			// 공격 불가능 상태이면 MISS 이펙트 띄우고 상관 없이 지나감
			if(!_col.transform.GetComponent<enemyManager>().bCanHit) {
				
				hitPos = thisTransform.position;
				EffectManager.Instance.ShowEffect(EffectManager.EFFECT.MISS, hitPos);
				
				// The bullet keeps flying and records no hit, so it can still break the combo at
				// backWall.
				return;
			}
			bComboHitCheck = true;
			
			// 일반 총알일 경우
			if(bulletOption == GameManager.bulletOption.NORMAL) {
				Destroy(gameObject);
				Destroy(bulletShadow);
				GameManager.Instance.SkillCountCheck();
			}
			// 폭탄일 경우
			else if(bulletOption == GameManager.bulletOption.BOMB) {
				bBombHit = true;
			}
			// 3갈래 샷일 경우
			else if(bulletOption == GameManager.bulletOption.SHOT) {
				bShotBulletHitCheck = true;
				
				if(shotBullet_1 != null)
					shotBullet_1.GetComponent<BulletManager>().bShotBulletHitCheck = true;
				
				if(shotBullet_2 != null)
					shotBullet_2.GetComponent<BulletManager>().bShotBulletHitCheck = true;
		
				Destroy(gameObject);
				Destroy(bulletShadow);
				GameManager.Instance.SkillCountCheck();
			}

			// This still runs after Destroy above, because Destroy takes effect at the end of the
			// frame. Pierce and bomb bullets also deal damage here.
			_col.GetComponent<enemyManager>().bHit = true;
			_col.GetComponent<enemyManager>().hitDamage = bulletPower;
			_col.GetComponent<enemyManager>().hitDir = shootDir;
			
			hitPos = thisTransform.position;
			
			ShowEffect();
		} 
		// 여우일 경우
		else if(_col.tag == "fox") {
			
			// 효과 중복 체크
			if(_col.transform.GetComponent<FoxManager>().bEffHit)
				return;
			
			hitPos = thisTransform.position;
			
			bComboHitCheck = true;
			
			if(bulletOption == GameManager.bulletOption.BOMB) {
				BombEffect();
			}
			else {
				ShowEffect();
			}
			
			_col.transform.GetComponent<FoxManager>().bEffHit = true;			

			// Pierce bullets pass through the fox; every other option is removed.
			if(bulletOption != GameManager.bulletOption.PIERCE) {
				Destroy(gameObject);
				Destroy(bulletShadow);
				GameManager.Instance.SkillCountCheck();
			}
		}
		// 후방 범위를 넘어갈 경우
		else if(_col.tag == "backWall") {
			// Bigger item mode never breaks the combo. For a shot, a sibling's hit also prevents
			// the break.
			if(!bComboHitCheck) {
				// 샷이면 하나만 체크
				if(bulletOption == GameManager.bulletOption.SHOT) {
					if(!bShotBulletHitCheck && !PlayerController.Instance.bBiggerItemMode) {
						ScoreManager.Instance.CheckCombo(false, 0, 0);
					}
				}
				else if(!PlayerController.Instance.bBiggerItemMode) {
					ScoreManager.Instance.CheckCombo(false, 0, 0);
				}
			}
			
			Destroy(gameObject);
			Destroy(bulletShadow);
			GameManager.Instance.SkillCountCheck();
		}		
	}
	
	// 총알 위력 설정
	private void SetBulletPower() {
			
		if(GameManager.Instance.currBulletOption == GameManager.bulletOption.BOMB) {
			// Bombs deal a flat 500 before the level multiplier, whatever the grade.
			bulletPower = 500f;
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.STONE) {
			// Power is 50 plus a per-grade step times (weapon level + 1); for example MACE at
			// level 2 gives 50 + 25 × 3 = 125. If no grade matches, the value set in the inspector
			// is kept.
			bulletPower = (50 + (20 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.STONE)+1)));
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.MACE) {
			bulletPower = (50 + (25 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.MACE)+1)));
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.WEIGHT) {
			bulletPower = (50 + (30 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.WEIGHT)+1)));
		}	
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.EGG) {
			bulletPower = (50 + (35 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.EGG)+1)));
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT) {
			bulletPower = (50 + (40 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.FRUIT)+1)));
		}	
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL) {
			bulletPower = (50 + (40 * (DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.TOOL)+1)));
		}
		
		// Scales power by the game level as a percentage: at level 20, 125 becomes 150, and bigger
		// mode then doubles it to 300.
		bulletPower = bulletPower * (1f + (DataManager.Instance.gameLevel.Value/100f));
		
		if(bBiggerItemMode) {
			bulletPower *= 2f;
		}
		
	}
	
	// 폭탄 색상 설정
	private void SetBombColor() {
		// Tints red the same renderer that Update later hides on detonation.
		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.WEIGHT) {
			thisTransform.GetChild(0).renderer.material.SetColor("_Color", Color.red);
		}
		else if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.FRUIT ||
				GameManager.Instance.currBulletGrade == GameManager.bulletGrade.TOOL) {
			thisTransform.GetChild(randomShootIndex).renderer.material.SetColor("_Color", Color.red);
		}
		else {
			renderer.material.SetColor("_Color", Color.red);
		}
	}
	
	// 총알 종류별 심리스 효과
	private void ShowEffect() {
		
		// Moves hitPos itself 2 units back along z, so repeated calls keep shifting it.
		hitPos.z -= 2f;
		
		if(GameManager.Instance.currBulletGrade == GameManager.bulletGrade.EGG) {
			EffectManager.Instance.ShowEffect(EffectManager.EFFECT.EGG_HIT, hitPos);
		}
		else {
			EffectManager.Instance.ShowEffect(EffectManager.EFFECT.HIT, hitPos);
		}
		
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.HIT, 1f, 1f);		
	}
	
	// 폭탄전용 효과
	private void BombEffect() {
		
		// Places the blast at y 0.03 and 2 units back along z.
		hitPos.y = 0.03f;
		hitPos.z -= 2f;
		
		EffectManager.Instance.ShowEffect(EffectManager.EFFECT.BOMB, hitPos);
		
		SoundManager.Instance.PlayEffectSound(SoundManager.EFFECTLIST.BOMB, 1f, 1f);
		
	}	
	
}
