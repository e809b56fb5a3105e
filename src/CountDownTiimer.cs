using UnityEngine;

/// <summary>
/// Counts the round down from 1:30 in game time, so it stops in Pause, and ends it at 0:00.
/// </summary>
public class CountDownTiimer : MonoBehaviour
{
    public int Minutes = 1;
    public int Seconds = 30;
    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < 1f)
            return;
        elapsed -= 1f;
        if (Seconds > 0)
            Seconds--;
        else if (Minutes > 0)
        {
            Minutes--;
            Seconds = 59;
        }
        if (Minutes == 0 && Seconds == 0)
            GUIManager.Instance.OnGameOver();
    }
}
