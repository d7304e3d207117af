/*
 * A singleton that, on Awake and whenever SetCharacter is called, activates child 0 if
 * DataManager.Character is 0 and child 1 otherwise. BulletManager.Start also calls SetCharacter
 * for each bullet. The method only activates a child and never turns the other one off.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour {
	
	private static CharacterController _instance;
	
	public static CharacterController Instance {
        get {
            if (_instance == null){
                _instance = FindObjectOfType(typeof(CharacterController)) as CharacterController;
				
				// CharacterController가 없으면 임의로 생성
                if (_instance == null){
                    _instance = new GameObject("Character").AddComponent<CharacterController>();
				}
			}
            return _instance;
		}
	}
	
	void Awake() {
		SetCharacter();
		
	}
	
	void Start () {
		
	}
	
	void Update () {
	
	}
	
	public void SetCharacter() {
		
		if( DataManager.Instance.Character == 0 ) {
			transform.GetChild(0).gameObject.SetActive(true);
		} else {
			transform.GetChild(1).gameObject.SetActive(true);
		}
		
	}
}
