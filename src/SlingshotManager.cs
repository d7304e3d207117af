/*
 * Refills slingshots one at a time up to MAX_NUM_SLINGSHOT, adding one every ADD_SLINGSHOT_TIME
 * counted seconds, with the count and the partial progress held in DataManager. FixedUpdate counts
 * whole seconds while the game runs. Pausing or quitting stores the wall-clock time in
 * PlayerPrefs, and on resume CalcuQuitTime credits the seconds spent away.
 */
using UnityEngine;

public class SlingshotManager : MonoBehaviour 
{
	private static SlingshotManager _instance;
	
	public static SlingshotManager Instance 
	{  
        get {   
            if(_instance == null){   
                _instance = FindObjectOfType(typeof(SlingshotManager)) as SlingshotManager;   
                if(_instance == null){ 
					
					_instance = new GameObject("Slingshot Manager").AddComponent<SlingshotManager>();
                }
			
            }
            return _instance;
        }
    }
	
	/// <summary>
	/// NonSerialized stops the inspector from overriding these, so the initializers' 5 slingshots
	/// and 600 seconds are the values in use.
	/// </summary>
	[System.NonSerialized]
	public int MAX_NUM_SLINGSHOT = 5;
	[System.NonSerialized]
	public int ADD_SLINGSHOT_TIME = 600;
	
	public string QuitSlingshotTime
	{
		// The value is written with DateTime.ToString and read back with DateTime.Parse, so both
		// use the current culture's format and drop fractions of a second.
		get
		{
			return PlayerPrefs.GetString("QuitSllingshotTime");
		}
		set
		{
			PlayerPrefs.SetString("QuitSllingshotTime", value);
		}
	}
	
	float m_time;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnApplicationQuit()
	{
		QuitSlingshotTime = System.DateTime.Now.ToString();
		_instance = null;
	}
	
	void OnPause()
	{
		
	}
	
	public void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			QuitSlingshotTime = System.DateTime.Now.ToString();
			print("PauseTime : " + QuitSlingshotTime);
		}
		else
		{
			print("ResumTime : " + System.DateTime.Now);
			// No time away is credited while IsFirstGame is 0.
			if(DataManager.Instance.IsFirstGame != 0)
				CalcuQuitTime();
		}
	}
	
	void OnResume()
	{
		
	}
	
	void Update()
	{
	
		
		
	}
	
	void FixedUpdate()
	{
		// When m_numSlingshot is null, the else branch holds refill progress at 0.
		if(DataManager.Instance.m_numSlingshot != null)
		{
		
			if(DataManager.Instance.m_numSlingshot.Value < MAX_NUM_SLINGSHOT)
			{
				// Inside FixedUpdate this is the fixed step, so 0.02 second steps need 50 calls
				// per counted second, and any excess past 1.0 is dropped on reset.
				m_time += Time.deltaTime;
			
					if(m_time >= 1.0f)
					{
						DataManager.Instance.m_curAddSlingshotTime.Value += 1;
						m_time = 0;
					
						if(DataManager.Instance.m_curAddSlingshotTime.Value >= ADD_SLINGSHOT_TIME)
						{
							DataManager.Instance.m_numSlingshot.Value += 1;	
							DataManager.Instance.m_curAddSlingshotTime.Value = 0;
						}
					}
			}
		}
		else if(DataManager.Instance.m_curAddSlingshotTime != null)
			DataManager.Instance.m_curAddSlingshotTime.Value = 0;
		
		
	}

	
	void CalcuQuitTime()
	{
		if (DataManager.Instance.m_numSlingshot.Value < MAX_NUM_SLINGSHOT) {
			System.DateTime endDateTime = System.DateTime.Now;
			System.DateTime startDateTime = System.DateTime.Parse(QuitSlingshotTime);
			
			System.TimeSpan diff = endDateTime - startDateTime;
			
			print("Slingshot GetServerTime : "+System.DateTime.Now);
			print("Slingshot quitSlingshotTime : "+System.DateTime.Parse(QuitSlingshotTime));
			print("Slingshot elapsedTime : "+ diff.TotalSeconds);
			// Example: progress 100 plus 1300 seconds away gives 1400, which adds 1400 / 600 = 2
			// slingshots. If the count is still below the maximum, progress keeps 1400 % 600 =
			// 200; otherwise the count is clamped to the maximum and progress is cleared.
			DataManager.Instance.m_curAddSlingshotTime.Value = DataManager.Instance.m_curAddSlingshotTime.Value + (int)diff.TotalSeconds;
			print("Slingshot curAddSlingshotTime1 : "+DataManager.Instance.m_curAddSlingshotTime.Value);
			DataManager.Instance.m_numSlingshot.Value = DataManager.Instance.m_numSlingshot.Value + DataManager.Instance.m_curAddSlingshotTime.Value/ADD_SLINGSHOT_TIME;
			
			//<<<<<<<<<<<<<<<MAX 체크 추가
		if (DataManager.Instance.m_numSlingshot.Value < MAX_NUM_SLINGSHOT) {
					if( DataManager.Instance.m_curAddSlingshotTime.Value >= ADD_SLINGSHOT_TIME)
					{
						DataManager.Instance.m_curAddSlingshotTime.Value = DataManager.Instance.m_curAddSlingshotTime.Value % ADD_SLINGSHOT_TIME ;
					}
				print("Slingshot curAddSlingshotTime2 : "+ DataManager.Instance.m_curAddSlingshotTime.Value);
			} else {
				DataManager.Instance.m_curAddSlingshotTime.Value = 0;
				DataManager.Instance.m_numSlingshot.Value = MAX_NUM_SLINGSHOT;
			}
			//<<<<<<<<<<<<MAX체크
		}
	}
}
