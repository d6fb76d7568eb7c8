/*
 * Shows one of four object lists at a time, like tabs. Every setter first deactivates all lists
 * and then activates one fixed index: 0 basics, 1 movings, 2 dangerous, 3 boosters. Start opens
 * the basics list. The indices assume at least four entries are assigned in the inspector.
 */
using UnityEngine;

public class ObjectListManager : MonoBehaviour
{
    [SerializeField] private GameObject[] ObjectLists;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < ObjectLists.Length; i++)
        {
            ObjectLists[i].SetActive(false);
        }
        ObjectLists[0].SetActive(true);
    }

    public void SetBasicsActive()
    {
        for (int i = 0; i < ObjectLists.Length; i++)
        {
            ObjectLists[i].SetActive(false);
        }
        ObjectLists[0].SetActive(true);
    }
    public void SetMovingsActive()
    {
        for (int i = 0; i < ObjectLists.Length; i++)
        {
            ObjectLists[i].SetActive(false);
        }
        ObjectLists[1].SetActive(true);
    }
    public void SetDangerousActive()
    {
        for (int i = 0; i < ObjectLists.Length; i++)
        {
            ObjectLists[i].SetActive(false);
        }
        ObjectLists[2].SetActive(true);
    }
    public void SetBoosterActive()
    {
        for (int i = 0; i < ObjectLists.Length; i++)
        {
            ObjectLists[i].SetActive(false);
        }
        ObjectLists[3].SetActive(true);
    }
}
