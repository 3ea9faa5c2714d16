/*
 * Drives a results panel that shows score, coins and time, or a versus label and time, or a
 * championship position and cup image, and that can be worked with two big buttons. Button input
 * moves a highlight around the buttons array with synthetic pointer events, and a long press
 * clicks the highlighted button, but only while state is NORMAL. Update fades the panel's
 * CanvasRenderer alpha in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResultsMenu : MonoBehaviour
{

    PointerEventData pointer;

    enum AnimationState { FADE_IN, NORMAL, FADE_OUT };

    public Button[] buttons;

    public Text[] scoresText;//0=Score 1=Coins 2=Time
    public RectTransform newRecordTr;
    /// <summary>
    /// Starts at FADE_IN, the enum's default, so input is ignored until the fade-in finishes.
    /// </summary>
    AnimationState state;
    /// <summary>
    /// -1 means nothing is highlighted; the first click goes to index 0.
    /// </summary>
    int buttonSelected = -1;

    public Image numberImage;
    public Image cupImage;
    public Sprite[] numberImages;
    public Sprite[] cupImages;

    void Start ()
    {
        pointer = new PointerEventData(EventSystem.current);
    }

    void Update()
    {
        switch (state)
        {
            case AnimationState.FADE_IN:
                CanvasRenderer cR = transform.GetComponent<CanvasRenderer>();
                // Adds 0.05 alpha per frame, about 20 frames from 0, then snaps to 1 and clears
                // the selection.
                cR.SetAlpha(cR.GetAlpha() + 0.05f);
                if (cR.GetAlpha() >= 0.99f)
                {
                    cR.SetAlpha(1.0f);
                    state = AnimationState.NORMAL;
                    buttonSelected = -1;
                }

                break;
            case AnimationState.NORMAL:
                break;

            case AnimationState.FADE_OUT:
                CanvasRenderer cR2 = transform.GetComponent<CanvasRenderer>();
                cR2.SetAlpha(cR2.GetAlpha() - 0.05f);
                if (cR2.GetAlpha() <= 0.01f)
                {
                    cR2.SetAlpha(0.0f);
                    state = AnimationState.NORMAL;

                }
                break;
        }
    }

    public void ShowNewRecord()
    {
        newRecordTr.gameObject.SetActive(true);
    }

    public void HideNewRecord()
    {
        newRecordTr.gameObject.SetActive(false);
    }
    
    public void SetParameters(int score, int coins, int time)
    {

        string s = score.ToString();

        // Puts one dot before the last three digits and pads them with zeros, so 1005 becomes "1"
        // + ".005" = "1.005".
        if (score > 999)
        {
            string rightValue = "." + (score % 1000).ToString("000");
            string leftValue = (score / 1000).ToString();
            s = leftValue + rightValue;
        }

        scoresText[0].text = s;
        scoresText[1].text = coins.ToString();
        // Time is written as whole seconds with an s suffix, so 42 gives "42s".
        scoresText[2].text = time.ToString()+"s";
    }

    public void SetParametersVersus(string playerText, float time)
    {
        // The coins text, scoresText[1], is left as it was.
        scoresText[0].text = playerText;

        int seconds = Mathf.FloorToInt(time);
        // 3.457 s gives seconds 3 and hundredths 45, shown as "3:45".
        int hundredths = (int)((time * 100) % 100);

        // Seconds are not padded while hundredths are padded to two digits, so 12.5 s gives
        // "12:50".
        string timeString = string.Format("{0:0}:{1:00}", seconds, hundredths);
        scoresText[2].text = timeString;
    }

    public void SetParametersChampionship(int playerPosition, int cupId)
    {
        // Both arguments index sprite arrays directly, so each must be a valid index.
        numberImage.sprite = numberImages[playerPosition];
        cupImage.sprite = cupImages[cupId];
    }

    #region CONTROLLER_INPUTS

    public void BigButton1Preshed()
    {
        if (state == AnimationState.NORMAL && buttonSelected != -1)
        {
            // Shows the pressed state only; activation comes from the long press.
            ExecuteEvents.Execute<IPointerDownHandler>(buttons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);
        }
    }

    public void BigButton1Click()
    {
        if (state == AnimationState.NORMAL)
        {
            if (buttonSelected != -1)
            {
                ExecuteEvents.Execute<IPointerUpHandler>(buttons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute<IPointerExitHandler>(buttons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
            }

            // Wraps around, so with two buttons the highlight goes -1, 0, 1, 0.
            buttonSelected = (buttonSelected + 1) % buttons.Length;
            ExecuteEvents.Execute<IPointerEnterHandler>(buttons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        }

    }

    public void BigButton2Preshed()
    {
        BigButton1Longclick();
    }

    public void BigButton1Longclick()
    {
        if (state == AnimationState.NORMAL && buttonSelected != -1)
        {
            GameObject go = buttons[buttonSelected].gameObject;
            // The click is sent before the exit event, and the selection index is left unchanged.
            ExecuteEvents.Execute<IPointerClickHandler>(go, pointer, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.Execute<IPointerExitHandler>(go, pointer, ExecuteEvents.pointerExitHandler);
        }
    }

    #endregion

}
