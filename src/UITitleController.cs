/*
 * The Title screen, opened first by UIController and after the logos. SceneLoad reports loading
 * done, SetActivity(true) plays the intro music, and a click on the screen goes to the Lobby.
 */
using UnityEngine;

public class UITitleController : MonoBehaviour
{
	public void SetActivity(bool _state)
	{
		if (_state)
		{
			SoundManager.Instance.PlayBGM(SoundManager.BGMLIST.INTRO, true, true, 0.6f);
		}
	}

	public void SceneLoad()
	{
		UIController.SetLoadingProgress(1.0f);
	}

	void OnClick()
	{
		UIController.SwitchScene(UIController.EUIScene.Lobby);
	}
}
