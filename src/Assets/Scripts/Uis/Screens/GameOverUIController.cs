/*
 * Rebuilds the end-of-round mission list each time the object is enabled. If MissionsManager
 * reports the current missions finished, the player level goes up by one. Then every child of
 * scrollContent is removed and one missionItem copy is added for each current mission. A finished
 * mission shows a check mark in place of its prize and coin. Clearing must run before populating,
 * or rows from the previous enable stay in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class GameOverUIController : MonoBehaviour
{
    public GameObject scrollContent;
    public GameObject missionItem;
    public Text title;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {

        if (MissionsManager.instance.IsCurrentMissionsFinished())
        {
            MainManager.playerLevel++;
        }
        ClearCurrentMissions();
        PopulateCurrentMissions();

    }

    private void PopulateCurrentMissions()
    {
        var currentMissions = MissionsManager.instance.GetCurrentMissions();
        for (int i = 0; i < currentMissions.Count; i++)
        {
            var itemObject = Instantiate(missionItem);
            itemObject.transform.Find("title").GetComponent<Text>().text = currentMissions[i].title;
            itemObject.transform.Find("prize").GetComponent<Text>().text = currentMissions[i].prizeValue.ToString();
            if (currentMissions[i].isFinished)
            {
                itemObject.transform.Find("prize").gameObject.SetActive(false);
                itemObject.transform.Find("coin").gameObject.SetActive(false);
                itemObject.transform.Find("check").gameObject.SetActive(true);
            }
            else
            {
                itemObject.transform.Find("prize").gameObject.SetActive(true);
                itemObject.transform.Find("coin").gameObject.SetActive(true);
                itemObject.transform.Find("check").gameObject.SetActive(false);
            }
            // Position and scale are reset after parenting because SetParent keeps the world
            // transform by default, which would leave the row offset or scaled inside the scroll
            // content.
            itemObject.transform.SetParent(scrollContent.transform);
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

        }
    }

    void ClearCurrentMissions()
    {
        bool isPlaying = Application.isPlaying;

        // Always takes child 0 until none remain. In play mode the child is detached first so
        // childCount drops at once, because Destroy only removes the object at the end of the
        // frame and the loop would otherwise never end.
        while (scrollContent.transform.childCount != 0)
        {
            Transform child = scrollContent.transform.GetChild(0);

            if (isPlaying)
            {
                child.SetParent(null);
                Destroy(child.gameObject);
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
