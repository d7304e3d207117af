/*
 * A singleton that drives the day and night look of background children 1 and 2. bgTextures holds
 * a day texture at index season×2 and a night texture at season×2+1. During GAME, the day phase
 * waits for currLevel to be a multiple of startNightWave, plays "day_night", and swaps to night
 * textures once the animation ends. The night phase waits for a multiple of endNightWave, swaps to
 * darkened day textures and plays "night_day". bLongNight jumps straight to night. GAMEOVER and
 * MENU reset every flag and restore the day look.
 */
using UnityEngine;

public class ChangeDayScript : MonoBehaviour {

	private static ChangeDayScript _instance;
	public static ChangeDayScript Instance {
        get {
            if (_instance == null){
                // An existing component in the scene is reused; only if none exists is a new
                // object created.
                _instance = FindObjectOfType(typeof(ChangeDayScript)) as ChangeDayScript;

				// ChangeDayScript가 없으면 임의로 생성
                if (_instance == null){
                    _instance = new GameObject("bg3").AddComponent<ChangeDayScript>();
				}
			}
            return _instance;
		}
	}
	
	// onApplicationQuit
    public void OnApplicationQuit (){
        _instance = null;
    }
		
	/// <summary>
	/// bNightSkin turns false as soon as the return to day starts, while bNightMode stays true
	/// until "night_day" has finished playing.
	/// </summary>
	public bool bNightMode;
	public bool bNightSkin;
	private bool bStartMode;
	private bool bModeEnd;
	
	private float startTime;
	
	public Texture2D[] bgTextures;
	
	
	/// <summary>
	/// The gray tint given to both children after any texture swap to night or a reset; minColor is
	/// the darker tint set just before "night_day" plays.
	/// </summary>
	private byte originColor = 171;
	private byte minColor = 25;
	
	public bool bLongNight;
	public GameObject fireFly;
	
	public enum season { Spring, Fall, Winter  };
	public season currentSeason;
	/// <summary>
	/// One effect per season, indexed by the season value; setBgSeason makes the matching one the
	/// current fireFly.
	/// </summary>
	public GameObject[] effects = new GameObject[3];
	void Start () {

		bStartMode = false;
		bNightMode = false;
		bModeEnd = false;
		bNightSkin = false;
		
		bLongNight = false;
		
		currentSeason = season.Spring;
		
		if(DataManager.Instance.EndlessModeSceneStatus == 1) {
			fireFly.SetActive(false);
		}
		else {
			fireFly.SetActive(true);
		}
	}
	
	//나무 리셋
	public void setBgSeason() {
		// For Fall (1) this uses day texture 2, and night mode later uses 3. The effect is
		// activated only for Fall and Winter.
		transform.GetChild(1).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];
		transform.GetChild(2).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];	
		fireFly = effects[(int)currentSeason];
		if(currentSeason > season.Spring) {
			fireFly.SetActive(true);
		}
	}
	
	void Update () {
		
		//게임이 진행중일때만
		if(GameManager.Instance.currState == GameManager.gameState.GAME) {
			
			// 오래 밤
			if(bLongNight && !bNightMode) {
				fireFly.SetActive(true);
				transform.GetChild(1).renderer.material.mainTexture = bgTextures[(int)currentSeason*2+1];
				transform.GetChild(2).renderer.material.mainTexture = bgTextures[(int)currentSeason*2+1];	
				
				Color32 OriginColor = new Color32(originColor, originColor, originColor, 255);
				
				transform.GetChild(1).renderer.material.SetColor("_Color", OriginColor);
				transform.GetChild(2).renderer.material.SetColor("_Color", OriginColor);
				
				bModeEnd = false;
				bStartMode = false;
				bNightMode = true;
				bNightSkin = true;
				
				return;
			}
			
			//낮이라면
			if(!bNightMode) {
				// The first frame of each phase only records startTime, so the checks begin on the
				// next frame.
				if(!bStartMode) {
					startTime = Time.time;
					bStartMode = true;
				}
				else {
					// 모드 변경
					if(!bModeEnd && GameManager.Instance.currLevel % GameManager.Instance.startNightWave == 0) {
 						animation.Play("day_night");
						fireFly.SetActive(true);
						bModeEnd = true;
					}
 					// 디비전이 끝났으면 바로 변경
					if(bModeEnd && !animation.IsPlaying("day_night")) {
						transform.GetChild(1).renderer.material.mainTexture = bgTextures[(int)currentSeason*2+1];
						transform.GetChild(2).renderer.material.mainTexture = bgTextures[(int)currentSeason*2+1];	
						
						Color32 OriginColor = new Color32(originColor, originColor, originColor, 255);
						

						transform.GetChild(1).renderer.material.SetColor("_Color", OriginColor);
						transform.GetChild(2).renderer.material.SetColor("_Color", OriginColor);
						
						bModeEnd = false;
						bStartMode = false;
						bNightMode = true;
						bNightSkin = true;
							
					}
					
				}
			}
			// 밤이라면
			else {
				if(!bStartMode) {
					startTime = Time.time;
					bStartMode = true;
				}
				else {
					// 모드 변경
					if(!bModeEnd && GameManager.Instance.currLevel % GameManager.Instance.endNightWave == 0) {
						
						transform.GetChild(1).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];
						transform.GetChild(2).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];	

						Color32 MinColor = new Color32(minColor,minColor,minColor, 255);
						
						transform.GetChild(1).renderer.material.SetColor("_Color", MinColor);
						transform.GetChild(2).renderer.material.SetColor("_Color", MinColor);
						
						animation.Play("night_day");
						
						// Matches Start: the effect stays off when EndlessModeSceneStatus is 1.
						if(DataManager.Instance.EndlessModeSceneStatus == 1) {
							fireFly.SetActive(false);
						}
						else {
							fireFly.SetActive(true);
						}
						
						bNightSkin = false;
						bModeEnd = true;
					}

					// 디비전이 끝났으면 바로 변경
					if(bModeEnd && !animation.IsPlaying("night_day")) {
						bModeEnd = false;
						bStartMode = false;
						bNightMode = false;
					}
				}
			}	
		
		}
		else if(GameManager.Instance.currState == GameManager.gameState.GAMEOVER ||
				GameManager.Instance.currState == GameManager.gameState.MENU) {
			// Runs on every frame in these states.
			bModeEnd = false;
			bStartMode = false;
			bNightMode = false;
			bNightSkin = false;
			
			fireFly.SetActive(false);
			
			transform.GetChild(1).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];
			transform.GetChild(2).renderer.material.mainTexture = bgTextures[(int)currentSeason*2];	
			
			Color32 OriginColor = new Color32(originColor, originColor, originColor, 255);
			
			transform.GetChild(1).renderer.material.SetColor("_Color", OriginColor);
			transform.GetChild(2).renderer.material.SetColor("_Color", OriginColor);
		}
	}
}
