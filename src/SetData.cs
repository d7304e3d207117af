/*
 * Drives a fence-upgrade screen. It reads material counts and the stored fence level from
 * DataManager.Instance into labels and lock/unlock marks, and spends materials to raise that
 * level. Awake fills the labels and marks before Start loads the description texts and selects the
 * next level to buy. Introduce switches the selected level from a clicked object's name, and
 * Identify buys it. FenceIndex, shared by Start, Introduce and Identify, is the 1-based level
 * currently shown.
 */
using UnityEngine;

public class SetData : MonoBehaviour {

	public UILabel m_hammer;
	public UILabel m_wood;
	public UILabel m_nail;
	public UILabel m_iron;
	public UILabel m_introduce;
	public GameObject m_uiLobbyPanel;
	public GameObject m_Buttons;
	public GameObject m_MaterialLess;
	public GameObject m_Material;
	public GameObject m_Identify;

	/// <summary>
	/// Entry 0 to 2 matches FenceIndex 1 to 3. These entries are filled only in Start.
	/// </summary>
	private string[] introduce = new string[3];

	public GameObject[] marks = new GameObject[3];

	private int FenceIndex = 1;

	void Awake() {
		SetMaterialData ();
		SetFenceData ();
	}

	// Use this for initialization
	void Start () {
		introduce [0] = "通过[fffc00]强化栅栏[-]的狼减速20%,\n持续3秒";
		introduce [1] = "通过[fffc00]铁皮栅栏[-]的狼减速40%,\n持续3秒";
		introduce [2] = "通过[fffc00]钉刺栅栏[-]的狼减速40%,\n持续3秒,每秒造成15%的伤害";

		// Stored level 0 selects level 1, and level 1 selects level 2. Level 2 or any other value
		// falls to default and selects level 3.
		switch(DataManager.Instance.Fence) {
		case 0:
			m_introduce.text = introduce[0];
			FenceIndex = 1;
			break;
		case 1:
			m_introduce.text = introduce[1];
			FenceIndex = 2;
			break;
		default:
			m_introduce.text = introduce[2];
			FenceIndex = 3;
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void SetMaterialData() {
		m_hammer.text = "X " + DataManager.Instance.Hammer.ToString ();
		m_wood.text = "X " + DataManager.Instance.Wood.ToString ();
		m_nail.text = "X " + DataManager.Instance.Nail.ToString ();
		m_iron.text = "X " + DataManager.Instance.Iron.ToString ();
	}

	private void SetFenceData() {
		// Default covers level 0 and any value outside 1 to 3. It hides every unlocked mark,
		// clears the lock on mark 0 and locks marks 1 and 2. Mark 0's lock is set only in that
		// branch.
		switch(DataManager.Instance.Fence) {
		case 1:
			marks[0].transform.FindChild("unlocked").gameObject.SetActive(true);

			marks[1].transform.FindChild("lock").gameObject.SetActive(false);
			marks[1].transform.FindChild("unlocked").gameObject.SetActive(false);

			marks[2].transform.FindChild("lock").gameObject.SetActive(true);
			marks[2].transform.FindChild("unlocked").gameObject.SetActive(false);
			break;
		case 2:
			marks[0].transform.FindChild("unlocked").gameObject.SetActive(true);

			marks[1].transform.FindChild("lock").gameObject.SetActive(false);
			marks[1].transform.FindChild("unlocked").gameObject.SetActive(true);

			marks[2].transform.FindChild("lock").gameObject.SetActive(false);
			marks[2].transform.FindChild("unlocked").gameObject.SetActive(false);
			break;
		case 3:
			marks[0].transform.FindChild("unlocked").gameObject.SetActive(true);

			marks[1].transform.FindChild("lock").gameObject.SetActive(false);
			marks[1].transform.FindChild("unlocked").gameObject.SetActive(true);
			
			marks[2].transform.FindChild("lock").gameObject.SetActive(false);
			marks[2].transform.FindChild("unlocked").gameObject.SetActive(true);
			break;
		default:
			marks[0].transform.FindChild("unlocked").gameObject.SetActive(false);
			marks[1].transform.FindChild("unlocked").gameObject.SetActive(false);
			marks[2].transform.FindChild("unlocked").gameObject.SetActive(false);

			marks[0].transform.FindChild("lock").gameObject.SetActive(false);			
			marks[1].transform.FindChild("lock").gameObject.SetActive(true);
			marks[2].transform.FindChild("lock").gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// For example, the name "barrier2" loses "barrier" to give "2", so FenceIndex becomes 2 and
	/// introduce[1] is shown. A name without "barrier" is parsed whole. Text that is not a number
	/// makes int.Parse throw, and numbers outside 1 to 3 index past the array.
	/// </summary>
	private void Introduce(GameObject go) {
		string param = go.name;
		string key = "barrier";
		int index = param.IndexOf(key);
		string curFenceIndex = (index < 0) ? param : param.Remove(index, key.Length);
		FenceIndex = int.Parse (curFenceIndex);

		m_introduce.text = introduce[FenceIndex - 1];

		print ("Findex " + FenceIndex);
	}

	private void BackMain() {
		NGUITools.SetActive (m_MaterialLess, false);
		NGUITools.SetActive(transform.parent.gameObject, false);
		NGUITools.SetActive(m_uiLobbyPanel, true);
		NGUITools.SetActive(m_Buttons, true);
	}

	/// <summary>
	/// A purchase happens only when FenceIndex is exactly one above the stored Fence; otherwise
	/// nothing changes. On success the labels and marks are redrawn, and levels 1 and 2 move the
	/// selection on to the next level.
	/// </summary>
	private void Identify() {
		switch(FenceIndex) {
		case 1:
			if(DataManager.Instance.Fence == 0) {
				if(DataManager.Instance.Nail >= 20 && DataManager.Instance.Wood >= 20) {
					DataManager.Instance.Nail -= 20;
					DataManager.Instance.Wood -= 20;
					DataManager.Instance.Fence = 1;
					SetMaterialData();
					SetFenceData();
					m_introduce.text = introduce[1];
					FenceIndex = 2;
				}
				else {
					// Only the level-1 shortage also hides the description label.
					NGUITools.SetActive(m_introduce.gameObject, false);
					ShowMaterialLess();
				}
			}
			break;
		case 2:
			if(DataManager.Instance.Fence == 1) {
				if(DataManager.Instance.Wood >= 20 && DataManager.Instance.Iron >= 20 
				   && DataManager.Instance.Nail >= 30) {
					DataManager.Instance.Wood -= 20;
					DataManager.Instance.Iron -= 20;
					DataManager.Instance.Nail -= 30;
					DataManager.Instance.Fence = 2;
					SetMaterialData();
					SetFenceData();
					m_introduce.text = introduce[2];
					FenceIndex = 3;
				}
				else {
					ShowMaterialLess();
				}
			}
			break;
		case 3:
			if(DataManager.Instance.Fence == 2) {
				if(DataManager.Instance.Iron >= 30 && DataManager.Instance.Nail >= 30
				   && DataManager.Instance.Hammer >= 20) {
					DataManager.Instance.Iron -= 30;
					DataManager.Instance.Nail -= 30;
					DataManager.Instance.Hammer -= 20;
					DataManager.Instance.Fence = 3;
					SetMaterialData();
					SetFenceData();
				}
				else {
					ShowMaterialLess();
				}
			}
			break;
		default:
			// A FenceIndex outside 1 to 3 resets the stored level to 0.
			DataManager.Instance.Fence = 0;
			break;
		}
	}

	/// <summary>
	/// Replaces the material panel and confirm button with the shortage notice. BackMain hides that
	/// notice again.
	/// </summary>
	private void ShowMaterialLess() {
		NGUITools.SetActive (m_MaterialLess, true);
		NGUITools.SetActive (m_Material, false);
		NGUITools.SetActive (m_Identify, false);
	}


}
