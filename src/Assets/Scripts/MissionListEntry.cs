/*
 * One row of a mission list: sets its title, shows or hides an optional check image, and exposes a
 * CanvasGroup used for fading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionListEntry : MonoBehaviour
{
    public TextMeshProUGUI TitleText;
    public Image Checker;
    public CanvasGroup Fader;

    public void SetTitleText(string text)
    {
        this.TitleText.text = text;
    }
    
    public void SetChecker(bool isChecked)
    {
        if (this.Checker != null)
        {
            this.Checker.enabled = isChecked;
        }
    }
}
