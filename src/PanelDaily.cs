/*
 * Marks the reward for the current launch day by checking one of seven UICheckbox components on
 * the reward objects.
 */
using UnityEngine;

public class PanelDaily : MonoBehaviour {

	public GameObject reward1;
	public GameObject reward2;
	public GameObject reward3;
	public GameObject reward4;
	public GameObject reward5;
	public GameObject reward6;
	public GameObject reward7;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void checkDailyPanel()
	{
		Debug.Log ("checking daily");
		int launchedDays = DataManager.Instance.launchedDays;
		
		// Only the checkbox matching launchedDays is set, and earlier days are left as they are. A
		// value below 1 or above 7 changes nothing; for example, 3 checks only reward3.
		if(launchedDays==1)
		 {
		    reward1.GetComponent<UICheckbox>().isChecked =true;
           
		}
		else if(launchedDays==2)
		{
			reward2.GetComponent<UICheckbox>().isChecked =true;

		}
		else if(launchedDays==3)
		{
			reward3.GetComponent<UICheckbox>().isChecked =true;

		}
		else if(launchedDays==4)
		{
			reward4.GetComponent<UICheckbox>().isChecked =true;

		}
		else if(launchedDays==5)
		{
			reward5.GetComponent<UICheckbox>().isChecked =true;

		}
		else if(launchedDays==6)
		{
			reward6.GetComponent<UICheckbox>().isChecked =true;

		}
		else if(launchedDays==7)
		{
			reward7.GetComponent<UICheckbox>().isChecked =true;

		                           
		}
		
	}
	
}
