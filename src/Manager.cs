/*
 * Runs one rock-paper-scissors match against a random opponent. Start finds the two character
 * animators, clears the scores, starts the countdown and draws the score labels. UI buttons call
 * Play with a choice string. Play picks the enemy move, sets the result text, triggers attack and
 * hit animations, bumps a score and redraws the labels, then Delay locks the buttons for 2.5
 * seconds. Update compares both public scores with scoresLimit, fires the loser's Death trigger
 * and opens the result pop-up, where Result reads those same scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Manager : MonoBehaviour
{
    [SerializeField] private Image countdownBG;
    [SerializeField] private TextMeshProUGUI countdownText;
    [SerializeField] private float countdownDuration = 3f;
    [SerializeField] private TextMeshProUGUI PlayerScores;
    [SerializeField] private TextMeshProUGUI EnemyScores;
    [SerializeField] private TextMeshProUGUI RPSResult;
    [SerializeField] private Image EnemyChoice;
    [SerializeField] private Button RockBtn, PaperBtn, ScissorsBtn;
    public Animator playerAnimator;
    public Animator enemyAnimator;

    public GameObject resultPopUp;

    /// <summary>
    /// Play matches only the exact strings Rock, Paper and Scissors; any other entry sets no sprite
    /// and changes no score.
    /// </summary>
    public string[] Choices;
    public Sprite Rock, Paper, Scissors, Think;
    public int playerScores = 0;
    public int enemyScores = 0;
    /// <summary>
    /// Reaching this many points ends the match in Update; it is also the denominator shown in both
    /// score labels.
    /// </summary>
    public int scoresLimit = 5;

    public void Play(string playerChoice) 
    {
        // Random.Range with int arguments excludes the upper bound, so every index of Choices can
        // be drawn; an empty array would throw.
        string EnemyChoice = Choices[Random.Range(0, Choices.Length)];
        switch (EnemyChoice)
        {
            case "Rock":
                switch (playerChoice) 
                {
                    case "Rock":
                        RPSResult.text = "Tie";
                        
                        break;
                    case "Paper":
                        RPSResult.text = "Win!";
                        AttackAnimation("Player");
                        playerScores++;
                        
                        break;
                    case "Scissors":
                        RPSResult.text = "Lose!";
                        AttackAnimation("Enemy");
                        enemyScores++;
                        
                        break;
                    default:
                        break;
                }
                // This is the Image field, not the local string of the same name, so the enemy
                // image shows the drawn move.
                this.EnemyChoice.sprite = Rock;
                UpdateScores(playerScores, enemyScores, scoresLimit);
            
                break;
            case "Paper":
                switch (playerChoice) 
                {
                    case "Rock":
                        RPSResult.text = "Lose!";
                        AttackAnimation("Enemy");
                        enemyScores++;
                        
                        break;
                    case "Paper":
                        RPSResult.text = "Tie";
                        
                        break;
                    case "Scissors":
                        RPSResult.text = "Win!";
                        AttackAnimation("Player");
                        playerScores++;
                        
                        break;
                    default:
                        break;
                }
                this.EnemyChoice.sprite = Paper;
                UpdateScores(playerScores, enemyScores, scoresLimit);
            
                break;
            case "Scissors":
                switch (playerChoice) 
                {
                    case "Rock":
                        RPSResult.text = "Win!";
                        AttackAnimation("Player");
                        playerScores++;
                        
                        break;
                    case "Paper":
                        RPSResult.text = "Lose!";
                        AttackAnimation("Enemy");
                        enemyScores++;
                        
                        break;
                    case "Scissors":
                        RPSResult.text = "Tie";
                        
                        break;
                    default:
                        break;
                }
                this.EnemyChoice.sprite = Scissors;
                UpdateScores(playerScores, enemyScores, scoresLimit);
            
                break;
            default:
                break;
        }
        // This runs even for an unmatched choice, so the buttons lock either way.
        StartCoroutine(Delay());
    }

    IEnumerator Delay() 
    {
        ButtonActive(false);
        // The buttons stay locked for as long as the enemy sprite stays visible, so a new round
        // can't start before the icon resets to Think.
        yield return new WaitForSeconds(2.5f);
        EnemyChoice.sprite = Think;
        ButtonActive(true);
    }

    void ButtonActive(bool Active) 
    {
        if(Active) 
        {
            RockBtn.interactable = true;
            PaperBtn.interactable = true;
            ScissorsBtn.interactable = true;
        }
        else 
        {
            RockBtn.interactable = false;
            PaperBtn.interactable = false;
            ScissorsBtn.interactable = false;
        }
    }
    
    /// <summary>
    /// The argument names the attacker, and the other character gets the Hit trigger; unknown names
    /// do nothing.
    /// </summary>
    void AttackAnimation(string character)
    {
        switch (character)
        {
            case "Player":
                playerAnimator.SetTrigger("Attack");
                enemyAnimator.SetTrigger("Hit");
                break;
            case "Enemy":
                playerAnimator.SetTrigger("Hit");
                enemyAnimator.SetTrigger("Attack");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The parameters shadow the fields of the same names; a call with a score of 2 and a limit of
    /// 5 writes 2/5.
    /// </summary>
    void UpdateScores(int playerScores, int enemyScores, int scoresLimit) 
    {
        PlayerScores.text = playerScores.ToString() + "/" + scoresLimit.ToString();
        EnemyScores.text = enemyScores.ToString() + "/" + scoresLimit.ToString();
    }

    public void Countdown()
    {
        StartCoroutine(CountdownCoroutine());
    }

    /// <summary>
    /// This counts down in whole seconds, rounding up: with a duration of 2.5 the text reads 3,
    /// then 2, then 1, and then timeLeft reaches -0.5 and the loop ends.
    /// </summary>
    IEnumerator CountdownCoroutine()
    {
        float timeLeft = countdownDuration;

        while (timeLeft > 0)
        {
            countdownText.text = Mathf.CeilToInt(timeLeft).ToString();
            yield return new WaitForSeconds(1f);
            timeLeft--;
        }

        countdownText.text = "Go!";
        // Destroy on an Image removes only that component, not its GameObject; the text itself is
        // hidden one second after Go!.
        Destroy(countdownBG);

        yield return new WaitForSeconds(1f);
        countdownText.gameObject.SetActive(false);
    }

    void resetScene() 
    {
        playerScores = 0;
        enemyScores = 0;
        EnemyChoice.sprite = Think;
    }

    IEnumerator OpenResult() 
    {
        yield return new WaitForSeconds(2.5f);
        resultPopUp.SetActive(true);
    }

    void Start()
    {
        // This replaces any animators set in the Inspector with the ones on the objects named
        // Sparrow and Fox, so both objects must exist in the scene.
        playerAnimator = GameObject.Find("Sparrow").GetComponent<Animator>();
        enemyAnimator = GameObject.Find("Fox").GetComponent<Animator>();

        countdownBG.gameObject.SetActive(true);
        resetScene();
        Countdown();
        UpdateScores(playerScores, enemyScores, scoresLimit);
    }

    void Update()
    {
        // Check if scoresLimit has been reached
        if (playerScores >= scoresLimit || enemyScores >= scoresLimit)
        {
            // The player's total is checked first, so if both totals reach the limit the enemy
            // gets the Death trigger.
            if (playerScores >= scoresLimit) 
            {
                enemyAnimator.SetTrigger("Death");
            }
            else 
            {
                playerAnimator.SetTrigger("Death");
            }
            // The pop-up opens after 2.5 seconds, the same wait as the button lock in Delay.
            StartCoroutine(OpenResult());
        }
    }
}
