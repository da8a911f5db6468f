/*
 * Fills a scroll list with the current missions each time its object is enabled, first raising the
 * player level when MissionsManager reports the current set finished. Existing rows are removed
 * before new ones are built, so enabling the object again does not stack duplicates. The object
 * persists across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour {
    public GameObject scrollContent;
    public GameObject missionItem;
    public Text title;

	private static MissionManager _ins;

	public static MissionManager ins {
		get { // whenever ins is referenced, this get is called
			if (_ins == null) { // if no ins, find
				_ins = FindObjectOfType<MissionManager> ();
			} 
			return _ins; 
		}
	}

	/// <summary>
	/// Keeps the first instance as the singleton; a later one does not replace it.
	/// </summary>
	void Awake ()
	{
		if(_ins == null)
			_ins = this;
		
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable()
    {
        if (MissionsManager.instance.IsCurrentMissionsFinished ())
        {
            MainManager.playerLevel++;
        }

        // The %1 placeholder in the localized title is replaced by the level number.
        title.text = I2.Loc.LocalizationManager.GetTranslation ("LevelXMissions").Replace ("%1", MainManager.playerLevel.ToString());

        ClearCurrentMissions();
        PopulateCurrentMissions();
    }

    private void PopulateCurrentMissions()
    {
        List<MissionsManager.Mission> missionList = MissionsManager.instance.GetCurrentMissions();

        for (int i = 0; i < missionList.Count; i++)
        {
            GameObject newMissionItem = Instantiate(missionItem);
            newMissionItem.transform.Find("title").GetComponent<Text>().text = missionList[i].title;
            newMissionItem.transform.Find("prize").GetComponent<Text>().text = missionList[i].prizeValue.ToString();

            // Finished missions show a check mark instead of the prize and coin.
            if (missionList [i].isFinished)
            {
                newMissionItem.transform.Find("prize").gameObject.SetActive(false);
                newMissionItem.transform.Find("coin").gameObject.SetActive(false);
                newMissionItem.transform.Find("check").gameObject.SetActive(true);
            } else
            {
                newMissionItem.transform.Find("prize").gameObject.SetActive(true);
                newMissionItem.transform.Find("coin").gameObject.SetActive(true);
                newMissionItem.transform.Find("check").gameObject.SetActive(false);
            }

            // SetParent keeps the world transform, so the local position and scale are reset to
            // seat the row inside the list.
            newMissionItem.transform.SetParent(scrollContent.transform);
            newMissionItem.transform.localPosition = Vector3.zero;
            newMissionItem.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void ClearCurrentMissions()
    {
        bool isPlaying = Application.isPlaying;

        // Destroy takes effect only at the end of the frame, so in play mode each child is
        // unparented first; this drops childCount and lets the loop end. Outside play mode,
        // DestroyImmediate removes the child at once.
        while (scrollContent.transform.childCount != 0)
        {
            Transform child = scrollContent.transform.GetChild(0);
            if (isPlaying)
            {
                child.SetParent(null);
                Destroy(child.gameObject);
            } else
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
