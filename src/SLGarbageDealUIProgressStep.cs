/*
 * Highlights one step label: ResetUI hides the background and whitens the text, and ShowStep fades
 * the background in over half a second and colours the text green.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SLGarbageDealUIProgressStep: MonoBehaviour
{
    public Image mBg;
    public Text mText;

    private readonly Color showColor = new Color(0.03137255f, 0.5019608f, 0.05490196f);

    void Start()
    {
    }

    public void ResetUI()
    {
        mBg.color = new Color(mBg.color.r, mBg.color.g, mBg.color.b, 0);
        mText.color = Color.white;
    }

    public void ShowStep()
    {
        this.mBg.DOFade(1, 0.5f);
        this.mText.color = showColor;
    }
}
