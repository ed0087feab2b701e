/*
 * Keeps high scores in PlayerPrefs as numbered slots 1 to highScores, under keys player i and
 * highScore i, with the slot count stored under highScores. saveScores appends a slot and
 * buildScoreList reads every slot back, sorted highest first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : MonoBehaviour {

    private int highScores;

    public int HighScores {

        get { return highScores; }
    }

	// Use this for initialization
	public void Start () {
        highScores = PlayerPrefs.GetInt("highScores");
	}

    public List<KeyValuePair<string,int>> buildScoreList()
    {
        Dictionary<string, int> tempDict = new Dictionary<string, int>();
        // Slots run from 1 to highScores inclusive. Dictionary.Add throws on a repeated name key,
        // and each stored name carries its slot number as a suffix.
        for (int i = 1; i <= highScores; i++)
        {
            tempDict.Add(PlayerPrefs.GetString("player"+i), PlayerPrefs.GetInt("highScore"+i));
        }

        return sortTheList(tempDict);
    }

    public static List<KeyValuePair<string, int>> sortTheList(Dictionary<string, int> scores){

        var descending = new List<KeyValuePair<string,int>>(scores);
       
        descending.Sort((first, second) => second.Value.CompareTo(first.Value));

        return descending;
    }

    /// <summary>
    /// The new count is count + 1, both in the stored value and in memory.
    /// </summary>
    public void incrementNumberOfHighScores(int count)
    {
        PlayerPrefs.SetInt("highScores", count + 1);
        highScores = count + 1;
    }

    public void saveScorerName(string name)
    {
        PlayerPrefs.SetString("player" + highScores, name + highScores);
    }

    public void saveScores(string name, int score)
    {
        // A zero score is not stored. With highScores at 2, saveScores("Ann", 50) sets the count
        // to 3, highScore3 to 50 and player3 to "Ann3".
        if (score != 0)
        {
            incrementNumberOfHighScores(highScores);
            PlayerPrefs.SetInt("highScore" + highScores, score);

			saveScorerName(name);
        }
    }


}
