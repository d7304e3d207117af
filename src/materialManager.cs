/*
 * Global spawner for collectible material pickups. A dying enemy calls RandomMaterial, which in
 * story mode rolls a percentage and, with wave-dependent odds, spawns one of four prefabs just
 * above the given position.
 */
using UnityEngine;

public class materialManager : MonoBehaviour {
	private static materialManager _instance;
	public enum materialList {
		Hammer,
		Wood,
		Nail,
		Iron,
	};

	/// <summary>
	/// Kinds 1 to 4 passed to GenMaterial read slot kind - 1.
	/// </summary>
	public GameObject[] m_materialPrefabs = new GameObject[4];


	public static materialManager Instance {
		get {
			if (_instance == null) {
				// If no instance is in the scene, a new empty component is created whose four
				// prefab slots are null.
				_instance = FindObjectOfType(typeof(materialManager)) as materialManager;
				
				
				if (_instance == null) {
					_instance = new GameObject("materialManager").AddComponent<materialManager>();
				}
			}
			return _instance;
		}
	}

	public void OnApplicationQuit() {
		// Cleared on quit, so a later access searches again instead of keeping the old reference.
		_instance = null;
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void GenMaterial(Vector3 _pos, int kind) {
		Vector3 spawnPos = _pos;
		spawnPos.y = spawnPos.y + 1;
		GameObject _mat  = Instantiate(m_materialPrefabs[kind-1], spawnPos, m_materialPrefabs[kind-1].transform.rotation) as GameObject;
		_mat.SetActive(true);
	}

	public void RandomMaterial(Vector3 _pos) {
		// Waves 1 to 10 give a 6% drop chance (2 + 1 + 1.5 + 1.5), waves 11 to 30 give 7.5% and
		// later waves 9.5%; other game modes never drop.
		float roll = Random.Range(0f, 100f);
		if (GameManager.Instance.currentGameMode == GameManager.gameMode.STORY) {
			if (GameManager.Instance.currentWave > 0 && GameManager.Instance.currentWave <= 10) {
				if (roll <= 2) {
					GenMaterial(_pos, 1);
				}else if(roll > 2 && roll <= 3){
					GenMaterial(_pos, 2);
				}else if (roll > 3 && roll <= 4.5) {
					GenMaterial(_pos, 3);
				}else if (roll > 4.5 && roll <= 6) {
					GenMaterial(_pos, 4);
				}
			}else if(GameManager.Instance.currentWave > 10 && GameManager.Instance.currentWave <= 30){
				if (roll <= 2.5) {
					GenMaterial(_pos, 1);
				}else if(roll > 2.5 && roll <= 4){
					GenMaterial(_pos, 2);
				}else if (roll > 4 && roll <= 5) {
					GenMaterial(_pos, 3);
				}else if (roll > 5 && roll <= 7.5) {
					GenMaterial(_pos, 4);
				}
			}else if(GameManager.Instance.currentWave > 30){
				if (roll <= 3) {
					GenMaterial(_pos, 1);
				}else if(roll > 3 && roll <= 5){
					GenMaterial(_pos, 2);
				}else if (roll > 5 && roll <= 6.5) {
					GenMaterial(_pos, 3);
				}else if (roll > 6.5 && roll <= 9.5) {
					GenMaterial(_pos, 4);
				}
			}
		}
	}
}
