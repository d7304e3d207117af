/*
 * On wake, gives this object's label the Chinese font and switches the localization language to
 * Chinese.
 */
using UnityEngine;

public class UILocalizeFont : MonoBehaviour
{
    void Awake()
    {
        this.GetComponent<UILabel>().font = UIFontManager.Instance.SelectFont(UIFontManager.EFont.Chinese);
        Localization.instance.currentLanguage = "Chinese";
    }
}
