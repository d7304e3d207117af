/*
 * Keeps the lock icons on the endless-mode scene buttons in step with stage progress by rechecking
 * every frame through SetStatus. A singleton that is found or created on first use gives other
 * code access to it.
 */
using UnityEngine;

public class SetSceneData : MonoBehaviour {

	public UILabel requirements;
	public GameObject[] SceneButtons = new GameObject[3];

	private static SetSceneData _instance;
	
	public static SetSceneData Instance
	{ 
		get 
		{
			if (_instance == null)
			{
				_instance =  FindObjectOfType(typeof(SetSceneData)) as SetSceneData;
				if (_instance == null) 
				{
					_instance = new GameObject("UI Endless Mode").AddComponent<SetSceneData>();
				}
			}
			
			return _instance; 
		} 
	}	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		SetStatus();
	}

	public void SetStatus()
	{
		// The status only rises here: unlock state index 19 above 0 gives 3, index 9 gives 2, and
		// otherwise the stored value is kept.
		if(DataManager.Instance.GetUnlockStagesState(19)>0)
		{
			DataManager.Instance.EndlessModeSceneStatus=3;
		}
		else if(DataManager.Instance.GetUnlockStagesState(9)>0)
		{
			DataManager.Instance.EndlessModeSceneStatus=2;
		}
		// Button 0 is never touched. Status 1 locks buttons 1 and 2, status 2 unlocks button 1
		// only, status 3 unlocks both, and any other value leaves the icons as they are.
		switch(DataManager.Instance.EndlessModeSceneStatus)
		{
		case 1:
			SceneButtons[1].transform.FindChild("lock").gameObject.SetActive(true);
			SceneButtons[2].transform.FindChild("lock").gameObject.SetActive(true);
			break;
		case 2:
			SceneButtons[1].transform.FindChild("lock").gameObject.SetActive(false);
			SceneButtons[2].transform.FindChild("lock").gameObject.SetActive(true);
			break;
		case 3:
			SceneButtons[1].transform.FindChild("lock").gameObject.SetActive(false);
			SceneButtons[2].transform.FindChild("lock").gameObject.SetActive(false);
			break;

		}




	}
}
