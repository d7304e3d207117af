/*
 * Keeps the score, combo and coin values of a run, each in a ProtectType wrapper. Hits call
 * CheckCombo, which raises the combo and sets the bonus. While a combo runs, Update checks it
 * every frame and ends it after more than three seconds without a hit, saving the best combo.
 * AddScore, AddSaveScore and AddFoxScore add points, and GetCoin sets the coin reward for the last
 * kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour {
	static ScoreManager _instance;
	
	ProtectType foxScore;
	public ProtectType p_gameScore;
	public ProtectType p_combo;
	public ProtectType p_comboBonus;
	public ProtectType p_bestCombo;
	public ProtectType p_getCoin;

	/// <summary>
	/// Points per wolf kind, indexed by enemy kind 0 to 5; for kind 5 CheckCombo uses foxScore
	/// instead.
	/// </summary>
	readonly int[] wolfScore	= { 10 , 30 , 20 , 50 , 40 , 50 };			///< 늑대
	readonly int sheepScore	= 50;		// 양

	float m_startTime;
	int m_oldCombo;
	
	bool bComboPlay;
	static Dictionary<string,int> cc;
	public static ScoreManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType( typeof( ScoreManager ) ) as ScoreManager;
				if( _instance == null )
				{
					_instance = new GameObject( "gameManager" ).AddComponent< ScoreManager >();
				}
			}
			
			return _instance;
		}
	}
	
	public void OnApplicationQuit()
	{
		_instance = null;
	}
	
	
	void Start () {
		p_gameScore			= new ProtectType();
		p_combo				= new ProtectType();
		p_comboBonus		= new ProtectType();
		p_bestCombo			= new ProtectType();
		p_getCoin			= new ProtectType();
		foxScore			= new ProtectType(500);

		p_gameScore.Value	= 0;
		p_combo.Value		= 0;
		p_comboBonus.Value	= 0;
		p_bestCombo.Value			= 0;
		
		m_startTime = 0;
		bComboPlay = false;
	}


	/// <summary>
	/// With combo 2 and currLevel 3, a hit on kind 1 makes the combo 3 and the bonus 30 * (3 + 3) =
	/// 180; a _curHp of 0 or less also plays the bonus animation.
	/// </summary>
	public void CheckCombo(bool _bHit , int _enemyKind = 0 , int _curHp = 0)
	{
		if(_bHit) {
			p_combo.Value++;


			m_startTime = Time.time;
			m_oldCombo = p_combo.Value;
	
			bComboPlay = true;

			if(_enemyKind == 5)
				p_comboBonus.Value = foxScore.Value;
			else
				p_comboBonus.Value = wolfScore[_enemyKind] * (p_combo.Value + GameManager.Instance.currLevel);
			
			UIGameController.Instance.ComboUpAnimation();

			if(_curHp <= 0)
				UIGameController.Instance.ComboBonusAnimation();

		}
		else if(bComboPlay) {
			// A miss ends the combo at once, as three seconds without a hit do.
			m_startTime = Time.time - 3.1f;
			CheckComboDelay();
			UIGameController.Instance.ComboFailed();
		}
	}
	
	/// <summary>
	/// m_oldCombo equals the combo saved at the last hit, so the reset happens only once more than
	/// 3 seconds have passed since then; the best combo keeps the larger value.
	/// </summary>
	void CheckComboDelay() {
		float now = Time.time; 
		 
		if(now - m_startTime > 3f) {
			if(m_oldCombo >= p_combo.Value) {
				if(p_bestCombo.Value < p_combo.Value)
					p_bestCombo.Value = p_combo.Value;
				p_combo.Value = 0;
				p_comboBonus.Value = 0;
				bComboPlay = false;
			}
		}  
		
	}

	/// <summary>
	/// Scales by the current combo plus level: kind 3 with combo 4 and level 1 adds 50 * 5 = 250.
	/// </summary>
	public void AddScore(int _enemyKind) {
		
		int score = wolfScore[_enemyKind] * (p_combo.Value + GameManager.Instance.currLevel);
		p_gameScore.Value += score;
	}
	
	public void AddSaveScore() {
		
		int score = sheepScore * (p_combo.Value + GameManager.Instance.currLevel);
		p_comboBonus.Value = score;
		
		p_gameScore.Value += score;		
	}
	
	
	/// <summary>
	/// Overwrites, not adds, the coin reward: fox 10 plus gameLevel, wolf 3 for kind 3, 2 for kinds
	/// 1 and 4, 1 otherwise, sheep currLevel; an unknown name leaves it unchanged.
	/// </summary>
	public void GetCoin(string _name, int _enemyKind = 0) {
		
		switch(_name) {
			case "fox" : 
				p_getCoin.Value = 10 + DataManager.Instance.gameLevel.Value;
				break;
			case "wolf" :
				if(_enemyKind == 3)
					p_getCoin.Value = 3;
				else if(_enemyKind == 1 || _enemyKind == 4)
					p_getCoin.Value = 2;
				else
				p_getCoin.Value = 1;
				break;
			case "sheep" :
				p_getCoin.Value = GameManager.Instance.currLevel;
				break;

		}

	}
	
	/// <summary>
	/// One percent of the score per level, truncated: 12000 points at level 5 give 600.
	/// </summary>
	public int GetBonusScore() {

		int lv = DataManager.Instance.gameLevel.Value;
		return (int)(p_gameScore.Value * lv * 0.01f);
	}
	
	public void AddFoxScore() {
		p_gameScore.Value += foxScore.Value;
	}
	

	/// <summary>
	/// Clears score, combo and best combo for a new run; the combo bonus keeps its value.
	/// </summary>
	public void InitScore() {
		p_gameScore.Value = 0;
		p_combo.Value = 0;
		p_bestCombo.Value = 0;
		bComboPlay = false;

	}
	
	public int GetComboCount() {
		return p_combo.Value;
	}
	
	public int GetComboBonus() {
		return p_comboBonus.Value;
	}
	
	public int GetGameScore() {
		return p_gameScore.Value;
	}
	
	void Update() {
		
		if(bComboPlay == true) {
			CheckComboDelay();
		}
	}
	
}
