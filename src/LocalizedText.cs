/*
 * Puts localized text into the required Text component on the same object, using TextID at Start.
 */
using UnityEngine.UI;

[UnityEngine.RequireComponent(typeof(Text))]
public class LocalizedText : UnityEngine.MonoBehaviour
{
    public string TextID;

    private Text _label; 

    public void Start()
    {
        _label = GetComponent<Text>();
        SetupTextID(TextID);
    }

    /// <summary>
    /// Works only after Start has cached _label.
    /// </summary>
    public void SetupTextID(string textID)
    {
        _label.text=Singleton<Localization>.instance.GetText(textID);
    }

    /// <summary>
    /// The looked-up text may hold {0}, {1} placeholders, filled from replaceParams in order.
    /// </summary>
    public void SetupTextID(string textID,params object[] replaceParams)
    {
        _label.text=string.Format(Singleton<Localization>.instance.GetText(textID),replaceParams);
    }
}
