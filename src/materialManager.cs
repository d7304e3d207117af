using UnityEngine;

public class materialManager : MonoBehaviour {
	private static materialManager _instance;
	public enum materialList {
		Hammer,
		Wood,
		Nail,
		Iron,
	};

	public GameObject[] m_materialPrefabs = new GameObject[4];


	public static materialManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(materialManager)) as materialManager;
				
				
				if (_instance == null) {
					GameObject go = new GameObject("materialManager");
					_instance = go.AddComponent<materialManager>();
				}
			}
			return _instance;
		}
	}

	public void OnApplicationQuit() {
		_instance = null;
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void GenMaterial(Vector3 _pos, int kind) {
		Vector3 temp = _pos;
		temp.y = temp.y + 1;
		GameObject _mat  = Instantiate(m_materialPrefabs[kind-1], temp, m_materialPrefabs[kind-1].transform.rotation) as GameObject;
		_mat.SetActive(true);
	}

	public void RandomMaterial(Vector3 _pos) {
		float _num = Random.Range(0f, 100f);
		if (GameManager.Instance.currentGameMode == GameManager.gameMode.STORY) {
			if (GameManager.Instance.currentWave > 0 && GameManager.Instance.currentWave <= 10) {
				if (_num <= 2) {
					GenMaterial(_pos, 1);
				}else if(_num > 2 && _num <= 3){
					GenMaterial(_pos, 2);
				}else if (_num > 3 && _num <= 4.5) {
					GenMaterial(_pos, 3);
				}else if (_num > 4.5 && _num <= 6) {
					GenMaterial(_pos, 4);
				}
			}else if(GameManager.Instance.currentWave > 10 && GameManager.Instance.currentWave <= 30){
				if (_num <= 2.5) {
					GenMaterial(_pos, 1);
				}else if(_num > 2.5 && _num <= 4){
					GenMaterial(_pos, 2);
				}else if (_num > 4 && _num <= 5) {
					GenMaterial(_pos, 3);
				}else if (_num > 5 && _num <= 7.5) {
					GenMaterial(_pos, 4);
				}
			}else if(GameManager.Instance.currentWave > 30){
				if (_num <= 3) {
					GenMaterial(_pos, 1);
				}else if(_num > 3 && _num <= 5){
					GenMaterial(_pos, 2);
				}else if (_num > 5 && _num <= 6.5) {
					GenMaterial(_pos, 3);
				}else if (_num > 6.5 && _num <= 9.5) {
					GenMaterial(_pos, 4);
				}
			}
		}
	}
}
