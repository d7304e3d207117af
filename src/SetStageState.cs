/*
 * Draws the stage-select grid from saved progress. Init caches thirty stage buttons from three
 * chapter pages. Every frame, SetStageStatus restyles each button from its unlock state and calls
 * SetStars to light the stars it has earned. Start runs Init, so the cache is filled before the
 * first Update.
 */
using UnityEngine;

public class SetStageState : MonoBehaviour {
	
	/// <summary>
	/// Stage i sits in chapter i/10 at child i%10; stage 13, for example, is the fourth child of
	/// Chapter2's Passes.
	/// </summary>
	public Transform[] stage = new Transform[30];

	void Awake () {
	
	}

	// Use this for initialization
	void Start () 
	{
		Init();
	}
	
	// Update is called once per frame
	void Update () 
	{	
		SetStageStatus();
	}

	void Init()
	{
		for(int i=0;i<30;i++)
		{
			if(i<10)
			{
				stage[i] = transform.FindChild("Panel").FindChild("UIGrid").FindChild("Chapter1").FindChild("Passes").GetChild(i);
			}
			if(i>=10 && i<20)
			{
				stage[i] = transform.FindChild("Panel").FindChild("UIGrid").FindChild("Chapter2").FindChild("Passes").GetChild(i-10);
			}
			if(i>=20)
			{
				stage[i] = transform.FindChild("Panel").FindChild("UIGrid").FindChild("Chapter3").FindChild("Passes").GetChild(i-20);
			}
		}
	}

	public void SetStageStatus()
	{	
		// The state array must not be longer than 30, the size of stage. -1 means locked, 0 means
		// unlocked with no stars, 1 to 3 give the star count, and any other value leaves the
		// button untouched.
		for(int i=0;i<DataManager.Instance.GetUnlockStagesState().Length;i++)
		{
			switch(DataManager.Instance.GetUnlockStagesState()[i])
			{
			case -1:
				stage[i].GetComponent<UIButton>().isEnabled=false;
				stage[i].FindChild("Label").gameObject.SetActive(false);
				stage[i].FindChild("stars").gameObject.SetActive(false);
				stage[i].FindChild("mask").gameObject.SetActive(true);	
				stage[i].gameObject.SetActive(true);	
				break;
			case 0:
				stage[i].GetComponent<UIButton>().isEnabled=true;
				stage[i].FindChild("Label").gameObject.SetActive(true);
				stage[i].FindChild("stars").gameObject.SetActive(true);
				stage[i].FindChild("mask").gameObject.SetActive(false);	
				stage[i].gameObject.SetActive(true);	
				break;
			case 1:
				stage[i].GetComponent<UIButton>().isEnabled=true;
				stage[i].FindChild("Label").gameObject.SetActive(true);
				stage[i].FindChild("stars").gameObject.SetActive(true);
				stage[i].FindChild("mask").gameObject.SetActive(false);	
				stage[i].gameObject.SetActive(true);					
				SetStars(stage[i],1);
				break;
			case 2:
				stage[i].GetComponent<UIButton>().isEnabled=true;
				stage[i].FindChild("Label").gameObject.SetActive(true);
				stage[i].FindChild("stars").gameObject.SetActive(true);
				stage[i].FindChild("mask").gameObject.SetActive(false);	
				stage[i].gameObject.SetActive(true);					
				SetStars(stage[i],2);
				break;
			case 3:
				stage[i].GetComponent<UIButton>().isEnabled=true;
				stage[i].FindChild("Label").gameObject.SetActive(true);
				stage[i].FindChild("stars").gameObject.SetActive(true);
				stage[i].FindChild("mask").gameObject.SetActive(false);	
				stage[i].gameObject.SetActive(true);										
				SetStars(stage[i],3);
				break;
			}
		}
	}

	/// <summary>
	/// Turns on the fill of the first star children; a value of 2 lights stars 0 and 1. It never
	/// turns fills off, so a lower value later leaves the earlier fills lit.
	/// </summary>
	void SetStars(Transform stageButton,int star)
	{
		for(int i=0;i<star;i++)
		{
			stageButton.FindChild("stars").GetChild(i).GetChild(0).gameObject.SetActive(true);
		}
	}
}
