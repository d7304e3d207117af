/*
 * Holds a logo on screen for a fixed time, then switches once to the title scene.
 * SetActivity(true) arms the countdown, SetActivity(false) destroys the object, and SceneLoad
 * reports full loading progress.
 */
using UnityEngine;

public class UILogoController : MonoBehaviour
{
    private float m_time;

    private bool m_isSceneSwitched;

    //ロゴ停止時間
    private readonly float LOGOTIME = 1.8f;

	void Start()
    {
    }

    void Update()
    {
        // m_time starts at zero, so unless SetActivity(true) runs first, the switch fires on the
        // first frame.
        m_time -= Time.deltaTime;
        if(m_time < 0f && !m_isSceneSwitched)
        {
            // The flag set below stops this call from repeating on every later frame.
            UIController.SwitchScene(UIController.EUIScene.Title);
            m_isSceneSwitched = true;
        }
    }

    public void SetActivity(bool _state)
    {
        if (_state)
        {
            m_time = LOGOTIME;
        }
        else
        {
            Destroy(gameObject);
        }

    }

    //ロード完了したらUIを消す
    public void SceneLoad()
    {
        UIController.SetLoadingProgress(1.0f);
    }
}
