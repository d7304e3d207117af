using UnityEngine;

public class UIPause : MonoBehaviour {

    public UIEventListener m_helpButtonEL;

	// Use this for initialization
	void Start () {
        m_helpButtonEL.onClick = ButtonClick;
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void ButtonClick(GameObject go)
    {
        if (go.name == "Help Button")
        {
            UIController.Instance.CreateHelpPanel();
        }
    }
}
