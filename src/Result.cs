/*
 * Writes the final win or lose text into the result pop-up, using the scores held by the scene's
 * Manager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Result : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI RPSResult;

    private Manager manager;

    void Awake()
    {
        // GameObject.Find returns only active objects, so the pop-up must be active when Awake
        // runs.
        if (GameObject.Find("ResultPopUp").activeSelf)
        {
            manager = FindObjectOfType<Manager>();
            int playerScores = manager.playerScores;
            int enemyScores = manager.enemyScores;

            // Only a strictly lower player score shows the lose text; equal scores fall through to
            // the win text.
            if (playerScores < enemyScores)
            {
                RPSResult.text = "you lose!";
            }
            else
            {
                RPSResult.text = "you win!";
            }
        }
    }
}
