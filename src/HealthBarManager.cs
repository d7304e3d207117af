/*
 * A wolf's health bar (enemyManager makes one per wolf and moves it along with the wolf). It shows
 * currHealth / maxHealth on a UIFilledSprite (fillAmount) or a UISlider (sliderValue) below it,
 * flashes red for flashTime when bHit is raised, and goes when its wolf (enemyObj) is gone.
 */
using UnityEngine;

public class HealthBarManager : MonoBehaviour
{
	public GameObject enemyObj;
	public float currHealth;
	public float maxHealth;
	public bool bHit;
	public float flashTime = 0.15f;

	private UIFilledSprite fillSprite;
	private UISlider slider;
	private Color originColor;
	private float flashStartTime;
	private bool bFlash;

	void Start()
	{
		UIFilledSprite[] sprites = GetComponentsInChildren<UIFilledSprite>();
		if (sprites.Length > 0)
		{
			fillSprite = sprites[0];
			originColor = fillSprite.color;
		}
		UISlider[] sliders = GetComponentsInChildren<UISlider>();
		if (sliders.Length > 0)
		{
			slider = sliders[0];
		}
		bFlash = false;
	}

	void Update()
	{
		if (enemyObj == null)
		{
			Destroy(gameObject);
			return;
		}

		float rate = 0;
		if (maxHealth > 0)
		{
			rate = System.Math.Max(0, System.Math.Min(1, currHealth / maxHealth));
		}
		if (fillSprite != null)
		{
			fillSprite.fillAmount = rate;
		}
		if (slider != null)
		{
			slider.sliderValue = rate;
		}

		if (bHit)
		{
			bHit = false;
			bFlash = true;
			flashStartTime = Time.time;
			if (fillSprite != null)
			{
				fillSprite.color = Color.red;
			}
		}
		else if (bFlash && Time.time - flashStartTime >= flashTime)
		{
			bFlash = false;
			if (fillSprite != null)
			{
				fillSprite.color = originColor;
			}
		}
	}
}
