using UnityEngine;
using System.Collections;

public class UILoading : MonoBehaviour {
	public GameObject m_loading = null;
	private float m_angle;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(LoadingAni());
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	IEnumerator LoadingAni(){
		while (true) {
			//TimeManager로 동작하는게 아니므로 Time.deltaTime 사용
			m_angle += 360 * Time.deltaTime;
			if (m_angle > 360) { m_angle -= 360; }
			m_loading.transform.rotation = Quaternion.AngleAxis(-m_angle, Vector3.forward);

			yield return null;
		}
	}
}
