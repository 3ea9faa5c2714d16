using UnityEngine;

/// <summary>
/// Scrolls the road tiles and the start and finish lines down the screen and knows the lanes: the x
/// of each rail, symmetric about 0.
/// </summary>
public class RoadController : MonoBehaviour
{
    public float scrollVelocity = 10.0f;
    public float startScrollVelocity = 10.0f;
    public float[] railsX = { -2.0f, 0.0f, 2.0f };
    public float railWidth = 2.0f;
    public int roadId;

    // Tiles that fall to modulePositionDestroy go back up by the length of all tiles
    public Transform[] modules;
    public float moduleLength = 12.0f;
    public float modulePositionDestroy = -14.0f;
    // One road sprite per road id
    public Sprite[] roadSprites;

    public Transform startingLine;
    public Transform finishLine;
    public float startingLinePositionY = -3.0f;
    public float finishLinePositionY = 12.0f;

    void Awake()
    {
        // The race starts at the speed chosen in the menu
        GameObject parametersGo = GameObject.Find("Parameters");
        if (parametersGo)
        {
            Parameters parameters = parametersGo.GetComponent<Parameters>();
            scrollVelocity = startScrollVelocity = parameters.velocidades[parameters.velocidadInd];
        }
    }

    void Update()
    {
        foreach (Transform module in modules)
        {
            Scroll(module);
            if (module.position.y <= modulePositionDestroy)
            {
                module.position = new Vector3(module.position.x, module.position.y + moduleLength * modules.Length, module.position.z);
            }
        }
        ScrollLine(startingLine);
        ScrollLine(finishLine);
    }

    private void Scroll(Transform tr)
    {
        if (tr && tr.gameObject.activeSelf)
        {
            tr.position = new Vector3(tr.position.x, tr.position.y - scrollVelocity * Time.deltaTime, tr.position.z);
        }
    }

    // A line that has left the screen is hidden until it is set again
    private void ScrollLine(Transform line)
    {
        Scroll(line);
        if (line && line.position.y <= modulePositionDestroy)
        {
            line.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the number of lanes, spread symmetrically about 0, and the road's look.
    /// </summary>
    public void SetRoadType(int lanes, int roadId)
    {
        this.roadId = roadId;
        railsX = new float[lanes];
        for (int i = 0; i < lanes; i++)
        {
            railsX[i] = (i - (lanes - 1) / 2.0f) * railWidth;
        }
        foreach (Transform module in modules)
        {
            module.GetComponent<SpriteRenderer>().sprite = roadSprites[roadId];
        }
    }

    public void ResetScrollVelocity()
    {
        scrollVelocity = startScrollVelocity;
    }

    public void SetStartingLine()
    {
        ShowLine(startingLine, startingLinePositionY);
    }

    public void SetFinishLine()
    {
        ShowLine(finishLine, finishLinePositionY);
    }

    private void ShowLine(Transform line, float positionY)
    {
        line.gameObject.SetActive(true);
        line.position = new Vector3(0.0f, positionY, 0.0f);
    }
}
