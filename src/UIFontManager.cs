/*
 * Exposes a scene component through a static instance set in Awake, so callers can fetch a
 * serialized font by enum value.
 */
using UnityEngine;

public class UIFontManager : MonoBehaviour
{
    public enum EFont
    {
        Chinese = 0
    };

    private static UIFontManager _instance;
    [SerializeField]
    private UIFont[] _uiFonts;

    public static UIFontManager Instance
    {
        get
        {
            // Null until an instance's Awake has run; a later Awake replaces the earlier instance.
            return _instance;
        }
    }

    public UIFont SelectFont(EFont font)
    {
        // The enum value indexes the array directly, so Chinese needs element 0 of _uiFonts
        // assigned.
        return _uiFonts[(int)font];
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
