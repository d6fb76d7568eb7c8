using UnityEngine;

public class RandomObstacleSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] fakes;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < fakes.Length; i++)
        {
            fakes[i].SetActive(false);
        }

        // The upper bound is exclusive, so only fakes 0 to 2 can show and at least three are
        // needed.
        int randomIndex = Random.Range(0, 3);
        fakes[randomIndex].SetActive(true);
    }
}
