/*
 * Shows attack, speed and switch ratings for the weapon in GameManager.Instance.itemSlot1, each as
 * one of five indicator steps. Every frame, SetAttribute recomputes the three grades from the
 * weapon's stored level through GetBulletLevel. SetStatus then turns on the one child of the
 * target object whose band holds the grade.
 */
using UnityEngine;

public class SetWeaponAttribute : MonoBehaviour {
	
	public GameObject m_attack;
	public GameObject m_speed;
	public GameObject m_switch;

	private static SetWeaponAttribute _instance;
	
	public static SetWeaponAttribute Instance
	{ 
		get 
		{
			if (_instance == null)
			{
				_instance =  FindObjectOfType(typeof(SetWeaponAttribute)) as SetWeaponAttribute;
				if (_instance == null) 
				{
					_instance = new GameObject("weaponattribute").AddComponent<SetWeaponAttribute>();
				}
			}
			
			return _instance; 
		} 
	}	

	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () {
		SetAttribute();
	}
	
	public void SetAttribute()
	{		
		SetAttackGrade();
		SetSpeedGrade();
		SetSwitchGrade();
	}

	/// <summary>
	/// Needs at least five children under attribute. The bands are under 20, 20-39, 40-59, 60-79
	/// and 80 up, mapping to children 0 to 4, and exactly one child is left active. A negative
	/// grade falls in the first band.
	/// </summary>
	public void SetStatus(Transform attribute,int grade)		//set Five kind of attribute (stone:1 grade:20)
	{		
		if(grade<20)//5
		{
			for(int i=0;i<5;i++)
			{
				if(i==0)
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,true);
				}
				else
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,false);
				}
			}
		}
		else if(20<=grade && grade<40)//10
		{
			for(int i=0;i<5;i++)
			{
				if(i==1)
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,true);
					attribute.GetChild(i).gameObject.SetActive(true);
				}
				else
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,false);
				}
			}
		}
		else if(40<=grade && grade<60)//15
		{
			for(int i=0;i<5;i++)
			{
				if(i==2)
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,true);
				}
				else
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,false);
				}
			}
		}
		else if(60<=grade && grade<80)//20
		{
			for(int i=0;i<5;i++)
			{
				if(i==3)
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,true);
				}
				else
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,false);
				}
			}
		}
		else if(80<=grade)//25
		{
			for(int i=0;i<5;i++)
			{
				if(i==4)
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,true);
				}
				else
				{
					NGUITools.SetActive(attribute.GetChild(i).gameObject,false);
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when the slot holds none of the six listed grades; otherwise it returns the stored
	/// level for that grade.
	/// </summary>
	public int GetBulletLevel()
	{
		int level=0; //stone
		switch(GameManager.Instance.itemSlot1)
		{
		case GameManager.bulletGrade.STONE:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.STONE);
			break;
		case GameManager.bulletGrade.MACE:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.MACE);
			break;
			case GameManager.bulletGrade.WEIGHT:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.WEIGHT);
			break;
		case GameManager.bulletGrade.EGG:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.EGG);
			break;
		case GameManager.bulletGrade.FRUIT:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.FRUIT);
			break;
		case GameManager.bulletGrade.TOOL:
			level = DataManager.Instance.GetWeaponLevel((int)GameManager.bulletGrade.TOOL);
			break;
		}
	
		return level;
	}

	public void SetAttackGrade()
	{
		// Each weapon has a base plus a step per level: WEIGHT at level 3 gives 30 + 7*3 = 51, the
		// third indicator. An unlisted weapon keeps 0 and shows the first indicator.
		int grade=0;
		switch(GameManager.Instance.itemSlot1)
		{
		case GameManager.bulletGrade.STONE:
			grade = 20 + 6*GetBulletLevel();
			break;
		case GameManager.bulletGrade.MACE:
			grade = 25 + 6*GetBulletLevel();
			break;
			case GameManager.bulletGrade.WEIGHT:
			grade = 30 + 7 * GetBulletLevel();
			break;
		case GameManager.bulletGrade.EGG:
			grade = 35 + 7 * GetBulletLevel();
			break;
		case GameManager.bulletGrade.FRUIT:
			grade = 40 + 8 * GetBulletLevel();
			break;
		case GameManager.bulletGrade.TOOL:
			grade = 50 + 10 * GetBulletLevel();
			break;
		}
		SetStatus(m_attack.transform,grade);
	}

	public void SetSpeedGrade()
	{
		// Levels 0 to 5 map to 15 through 30 in steps of 3, and any other level maps to 0.
		// Character 1 adds 5 and the total is tripled, so level 2 with Character 1 gives (21+5)*3
		// = 78, the fourth indicator.
		int grade=0;
		switch(GetBulletLevel())	
		{
		case 0:grade=15;break;
		case 1:grade=18;break;
		case 2:grade=21;break;	
		case 3:grade=24;break;
		case 4:grade=27;break;	
		case 5:grade=30;break;	
		}
		if(DataManager.Instance.Character==1)
		{
			grade+=5;
		}
		SetStatus(m_speed.transform,grade*3);
	}
	
	public void SetSwitchGrade()
	{
		// Each level has a fixed grade: levels 1-2 give 40 and 3-4 give 60. Level 0 gives 40 for
		// Character 1 and 20 otherwise. Level 5 gives 100 for Character 1 and 80 otherwise. Any
		// other level gives 100, the fifth indicator.
		switch(GetBulletLevel())
		{
		case 0:	
			if(DataManager.Instance.Character==1)//sadonggol
			{
				SetStatus(m_switch.transform,40);
			}
			else
			{
				SetStatus(m_switch.transform,20);
			}
			break;	
		case 1:SetStatus(m_switch.transform,40);break;
		case 2:SetStatus(m_switch.transform,40);break;	
		case 3:SetStatus(m_switch.transform,60);break;
		case 4:SetStatus(m_switch.transform,60);break;
		case 5:		
			if(DataManager.Instance.Character==1)//sadonggol
			{
				SetStatus(m_switch.transform,100);
			}
			else
			{
				SetStatus(m_switch.transform,80);
			}
			break;			
		default:	SetStatus(m_switch.transform,100);	break;	
		}

	}

}
