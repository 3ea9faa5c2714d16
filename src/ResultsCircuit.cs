/*
 * Drives a four-player circuit results panel that can be worked with two big buttons instead of a
 * pointer. ShowCircuitPoints and ShowStandings fill the same four name and point rows, and the
 * second also shows one arrow sprite per player. Button input moves a highlight through the active
 * button set by sending synthetic pointer enter, exit, down and up events, and a long press sends
 * a click. ShowOutConfirmation and ConfirmationNo swap that set between the main buttons and the
 * confirmation buttons, and controller input only acts while state is NORMAL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResultsCircuit : MonoBehaviour {

    /// <summary>
    /// A single PointerEventData, built in Start and reused for every synthetic event.
    /// </summary>
    PointerEventData pointer;

    enum AnimationState { FADE_IN, NORMAL, FADE_OUT };

    public Button[] buttons;
    public Button[] confirmacionButtons;
    /// <summary>
    /// The button set that controller input walks through: either buttons or confirmacionButtons.
    /// </summary>
    Button[] currentButtons;
    public Sprite[] arrowsSprites;
    
    public Image[] playerArrow;
    public Text[] playerNameText;
    public Text[] playerPointsText;
    public Text[] playerTotalText;
    /// <summary>
    /// Never initialised, so it starts at FADE_IN, the enum's first value, and the panel fades in
    /// from its current alpha.
    /// </summary>
    AnimationState state;
    /// <summary>
    /// Index into currentButtons of the highlighted button; -1 means none, so the next click
    /// highlights index 0.
    /// </summary>
    int buttonSelected = -1;

    public RectTransform confirmationTr;
    public Button[] confimationButtons;
    bool inConfirmation;

    void Start()
    {
        pointer = new PointerEventData(EventSystem.current);

        if (!confirmationTr)
        {
            // Falls back to a child named Confirmation when none is assigned; if that child is
            // missing, GetComponent is called on null and throws.
            confirmationTr = transform.FindChild("Confirmation").GetComponent<RectTransform>();
        }

        confirmationTr.gameObject.SetActive(false);
        currentButtons = buttons;
    }

    void Update()
    {
        switch (state)
        {
            case AnimationState.FADE_IN:
                CanvasRenderer cR = transform.GetComponent<CanvasRenderer>();
                // Adds 0.05 alpha per frame, so from 0 the fade takes about 20 frames before it
                // snaps to 1 and the selection is cleared.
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
                // Removes 0.05 per frame and snaps to 0 below 0.01, then returns to NORMAL.
                cR2.SetAlpha(cR2.GetAlpha() - 0.05f);
                if (cR2.GetAlpha() <= 0.01f)
                {
                    cR2.SetAlpha(0.0f);
                    state = AnimationState.NORMAL;

                }
                break;
        }
    }

    public void ShowCircuitPoints(string player1name, string player2name, string player3name, string player4name,
        int player1points, int player2points, int player3points, int player4points)
    {
        // The arrows are hidden, and each point value gets a plus sign, so 5 shows as +5; every
        // text array needs at least four entries.
        foreach (Image arrow in playerArrow)
        {
            arrow.gameObject.SetActive(false);
        }
        playerNameText[0].text = player1name;
        playerNameText[1].text = player2name;
        playerNameText[2].text = player3name;
        playerNameText[3].text = player4name;


        playerPointsText[0].text = "+" + player1points;
        playerPointsText[1].text = "+" + player2points;
        playerPointsText[2].text = "+" + player3points;
        playerPointsText[3].text = "+" + player4points;
    }

    public void ShowStandings(string player1name, string player2name, string player3name, string player4name,
        int player1Icon, int player2Icon, int player3Icon, int player4Icon,
        int player1points, int player2points, int player3points, int player4points)
    {
        playerNameText[0].text = player1name;
        playerNameText[1].text = player2name;
        playerNameText[2].text = player3name;
        playerNameText[3].text = player4name;

        foreach (Image arrow in playerArrow)
        {
            arrow.gameObject.SetActive(true);
        }

        // Each icon argument indexes arrowsSprites directly, so it must be a valid index; the
        // points below are shown without a sign.
        playerArrow[0].sprite = arrowsSprites[player1Icon];
        playerArrow[1].sprite = arrowsSprites[player2Icon];
        playerArrow[2].sprite = arrowsSprites[player3Icon];
        playerArrow[3].sprite = arrowsSprites[player4Icon];

        playerPointsText[0].text = player1points.ToString();
        playerPointsText[1].text = player2points.ToString();
        playerPointsText[2].text = player3points.ToString();
        playerPointsText[3].text = player4points.ToString();
        

    }
    
    public void ShowOutConfirmation()
    {
        confirmationTr.gameObject.SetActive(true);
        // Shown by moving it to the local origin; ConfirmationNo moves it away again instead of
        // deactivating it.
        confirmationTr.localPosition = Vector3.zero;
        inConfirmation = true;
        currentButtons = confirmacionButtons;
        // Clearing the selection makes the next click start at the first confirmation button.
        buttonSelected = -1;
    }

    public void ConfirmationNo()
    {
        // Moved to local x -720 while staying active.
        confirmationTr.localPosition = new Vector3(-720, 0, 0);
        inConfirmation = false;
        currentButtons = buttons;
        buttonSelected = -1;
    }



    #region CONTROLLER_INPUTS

    public void BigButton1Preshed()
    {
        if (state == AnimationState.NORMAL && buttonSelected != -1)
        {
            // Gives the highlighted button its pressed look without activating it.
            ExecuteEvents.Execute<IPointerDownHandler>(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);
        }
    }

    public void BigButton1Click()
    {
        if (state == AnimationState.NORMAL)
        {
            if (buttonSelected != -1)
            {
                // Releases and unhighlights the current button before the selection moves on.
                ExecuteEvents.Execute<IPointerUpHandler>(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute<IPointerExitHandler>(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
            }

            // Wraps around the active set; with three buttons the selection runs -1, 0, 1, 2, 0.
            buttonSelected = (buttonSelected + 1) % currentButtons.Length;
            ExecuteEvents.Execute<IPointerEnterHandler>(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        }

    }

    public void BigButton2Preshed()
    {
        // The second button acts the same as a long press of button 1.
        BigButton1Longclick();
    }

    public void BigButton1Longclick()
    {
        if (state == AnimationState.NORMAL && buttonSelected != -1)
        {
            GameObject go = currentButtons[buttonSelected].gameObject;
            // The exit event goes before the click, and buttonSelected is left unchanged.
            ExecuteEvents.Execute<IPointerExitHandler>(go, pointer, ExecuteEvents.pointerExitHandler);
            ExecuteEvents.Execute<IPointerClickHandler>(go, pointer, ExecuteEvents.pointerClickHandler);
        }
    }

    public void MakeNoButtonAction()
    {
        // Clicks the second entry of confimationButtons, an array separate from
        // confirmacionButtons, with no check on state or selection.
        GameObject go = confimationButtons[1].gameObject;
        ExecuteEvents.Execute<IPointerClickHandler>(go, pointer, ExecuteEvents.pointerClickHandler);
    }

    #endregion
}
