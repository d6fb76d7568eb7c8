/*
 * Holds a round count chosen with plus and minus buttons, clamped to minRounds..maxRounds, and
 * draws it as text. Update redraws only when the value changed since the last draw. The Rounds
 * setter stores values without clamping.
 */
using TMPro;    
using UnityEngine;

public class MatchmakingGamemodePlusminus : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int maxRounds = 9;
    [SerializeField] private int minRounds = 1;

    [Space]
    [Header("References")]
    [SerializeField] private TextMeshPro textMiddle;

    private int rounds = 5;
    private int oldRounds = -1;

    // Start is called before the first frame update
    void Start()
    {
        refreshTextMiddle();
    }

    // Update is called once per frame
    void Update()
    {
        if(rounds != oldRounds)
        {
            oldRounds = rounds;
            refreshTextMiddle();
        }
    }

    public void ButtonPlusClick()
    {
        rounds++;
        // Clamping after each step keeps the count in range; at 9 with maxRounds 9, plus leaves it
        // at 9.
        rounds = Mathf.Clamp(rounds, minRounds, maxRounds);
    }
    public void ButtonMinusClick()
    {
        rounds--;
        rounds = Mathf.Clamp(rounds, minRounds, maxRounds);
    }

    private void refreshTextMiddle()
    {
        textMiddle.text = rounds.ToString();
    }

    public int Rounds { get => rounds; set => rounds = value; }
}
