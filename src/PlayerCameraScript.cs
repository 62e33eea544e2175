/*
 * Follows a target at a fixed offset and rewrites the HUD text every frame: kills from
 * GameManager, a fixed message, and the seconds counted since Start.
 */
using UnityEngine;

public class PlayerCameraScript : MonoBehaviour
{

    public tk2dTextMesh pauseTextMesh;
    public tk2dTextMesh timerTextMesh;
    public tk2dTextMesh messageTextMesh;
    public tk2dTextMesh scoreTextMesh;

    public GameObject target;
    public Vector3 offsetFromTarget;

    int kills;
    int deaths;

    float timeElapsed;

    void Start()
    {
        deaths = GameManager.Instance.getDeaths();
        startTimer();
    }

    void Update()
    {
        kills = GameManager.Instance.getKills();
       
        scoreTextMesh.text = string.Format("You have debiked {0} players!", kills);
        // tk2d text meshes show a new text only after Commit.
        scoreTextMesh.Commit();

        messageTextMesh.text = "Don't get debiked!";
        messageTextMesh.Commit();

        timerTextMesh.text = string.Format("Time in level: {0} ", timeElapsed);
        timerTextMesh.Commit();

        pauseTextMesh.enabled = false;
        pauseTextMesh.renderer.enabled = false;

        if (target != null)
        {
            transform.position = target.transform.position + offsetFromTarget;
        }
    }

    public void startTimer()
    {
        // The first tick comes after one second, then one each second, so the shown time is whole
        // seconds since Start.
        InvokeRepeating("increaseTimeElapsed", 1, 1);
    }
    void increaseTimeElapsed()
    {
         timeElapsed++;
    }
}
