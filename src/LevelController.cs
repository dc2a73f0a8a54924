/*
 * Keeps the list of level prefabs with their shot limits and stores the 1-based current level in
 * PlayerPrefs. It instantiates one level at a time, replacing the previous instance. Target balls
 * are counted from the direct children of the loaded level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public GameObject level;
    public int shootCount;
}

public class LevelController : MonoBehaviour
{
    public List<LevelInfo> levels;

    public static LevelController instance;
    public LevelInfo currentInfo;

    GameObject cLevel;

    /// <summary>
    /// Returns 1 when no value has been stored yet.
    /// </summary>
    public int currentLevel { get { return PlayerPrefs.GetInt("currentLevel", 1); } set { PlayerPrefs.SetInt("currentLevel" , value); } }

    private void Awake()
    {
        instance = this;
    }


    public void LevelSuccessful()
    {
        currentLevel++;
        PlayerPrefs.SetInt("currentLevel", currentLevel);
    }



    public void LoadCurrentLevel()
    {
        int loadLevel = currentLevel;

        // Past the last level, the stored value is clamped to the level count and a random level
        // from 3 to the count is loaded. With 10 levels, level 11 stores 10 and loads one of
        // levels 3 to 10.
        if (currentLevel > levels.Count)
        {
            currentLevel = levels.Count;
            loadLevel = Random.Range(3, levels.Count + 1);
        }

        Destroy(cLevel);
        currentInfo = levels[loadLevel - 1];
        cLevel = Instantiate(currentInfo.level);

        cLevel.SetActive(true);
    }

    public int GetShootCountByLevel()
    {
        if (currentInfo == null) return 0;
        return currentInfo.shootCount;
    }

    public int GetCurrentBallCountByLevel()
    {
        // Returns 0 before any level has been loaded.
        if (cLevel == null) return 0;

        int childCount = cLevel.transform.childCount;
        int count = 0;
        for (int i = 0; i < childCount; i++)
        {
            if(cLevel.transform.GetChild(i).GetComponent<TargetBall>() != null)
            {
                count++;
            }
        }

        return count;
    }
}
