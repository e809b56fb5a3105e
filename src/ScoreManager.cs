/*
 * Holds the running score as a scene-wide singleton, reached through Instance once Awake has run,
 * and keeps a best score that is written to PlayerPrefs when beaten.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

    private static ScoreManager instance;
    public int score;
    public int Target;
    public int highscore;
    public ScoreManager()
    {
    }

    public static ScoreManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Compares against the field only. Example: with highscore 50, passing 70 stores and returns
    /// 70; passing 40 returns 50 and saves nothing.
    /// </summary>
    public int UpdateHighScore(int newhighscore)
    {
        if (newhighscore > highscore)
        {
            highscore = newhighscore;
            //Score to local Memory
            PlayerPrefs.SetInt("highscore",newhighscore);
            PlayerPrefs.Save();
            return newhighscore;
        }
        return highscore;
    }
}
