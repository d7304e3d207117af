/*
 * Shows the material cost of the fence picked by DataManager.Instance.Fence. Start turns on the
 * matching panel in fences and writes each material's held-versus-needed count into its label.
 * Concel closes the panel and restores the views around it. The requirements are fixed in the code
 * for each fence level, and any count below its requirement is wrapped in NGUI's red color markup.
 */
using UnityEngine;

public class SetMaterialData : MonoBehaviour {

	public GameObject m_Material;
	public GameObject m_Identify;

	/// <summary>
	/// Indexed by the Fence value; each panel needs children named after its materials, and each of
	/// those needs a Label child holding a UILabel.
	/// </summary>
	public GameObject[] fences = new GameObject[3];

	// Use this for initialization
	void Start () {

		// Fence 0 needs 20 wood and 20 nails; fence 1 needs 20 wood, 20 iron and 30 nails; fence 2
		// needs 30 iron, 30 nails and 30 hammers. Any other value turns on no panel and sets no
		// text.
		switch(DataManager.Instance.Fence)
		{
		case 0:
			NGUITools.SetActive(fences[0],true);

			if(DataManager.Instance.Wood<20)
			{
				// With Wood at 12 the label reads [ff0000]12[-]/20, so only the held number is
				// red; at 20 or more it stays plain, for example 25/20.
				fences[0].transform.FindChild("wood").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Wood+"[-]/20";
			}
			else
			{
				fences[0].transform.FindChild("wood").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Wood+"/20";
			}

			if(DataManager.Instance.Nail<20)
			{
				fences[0].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Nail+"[-]/20";
			}
			else
			{
				fences[0].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Nail+"/20";
			}
			break;
		case 1:
			NGUITools.SetActive(fences[1],true);

			if(DataManager.Instance.Wood<20)
			{
				fences[1].transform.FindChild("wood").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Wood+"[-]/20";
			}
			else
			{
				fences[1].transform.FindChild("wood").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Wood+"/20";
			}
			
			if(DataManager.Instance.Iron<20)
			{
				fences[1].transform.FindChild("iron").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Iron+"[-]/20";
			}
			else
			{
				fences[1].transform.FindChild("iron").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Iron+"/20";
			}

			if(DataManager.Instance.Nail<30)
			{
				fences[1].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Nail+"[-]/30";
			}
			else
			{
				fences[1].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Nail+"/30";
			}
			break;
		case 2:
			NGUITools.SetActive(fences[2],true);

			if(DataManager.Instance.Iron<30)
			{
				fences[2].transform.FindChild("iron").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Iron+"[-]/30";
			}
			else
			{
				fences[2].transform.FindChild("iron").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Iron+"/30";
			}

			if(DataManager.Instance.Nail<30)
			{
				fences[2].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Nail+"[-]/30";
			}
			else
			{
				fences[2].transform.FindChild("nail").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Nail+"/30";
			}

			if(DataManager.Instance.Hammer<30)
			{
				fences[2].transform.FindChild("hammer").FindChild("Label").GetComponent<UILabel>().text = "[ff0000]"+DataManager.Instance.Hammer+"[-]/30";
			}
			else
			{
				fences[2].transform.FindChild("hammer").FindChild("Label").GetComponent<UILabel>().text = DataManager.Instance.Hammer+"/30";
			}
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Turns this object off and turns back on the parent's Introduce/Label child and both
	/// referenced objects. The parent must have that child, or FindChild returns null and the call
	/// throws.
	/// </summary>
	void Concel()
	{
		NGUITools.SetActive(transform.parent.FindChild("Introduce").FindChild("Label").gameObject,true);
		NGUITools.SetActive(gameObject,false);
		NGUITools.SetActive(m_Material,true);
		NGUITools.SetActive(m_Identify,true);
	}
}
