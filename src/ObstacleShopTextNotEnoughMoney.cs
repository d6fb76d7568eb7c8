/*
 * Short-lived notification text: it fades in on Start, hides after destroyAfter seconds and is
 * destroyed one second later. SetText replaces the text of its first TextMeshPro child.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleShopTextNotEnoughMoney : MonoBehaviour
{
    [SerializeField] private float    destroyAfter = 3f;
    [SerializeField] private ElvizoAnim anim;

    private float counter;

    void Start()
    {
        anim.Alpha   = 0f;
        anim.Visible = false;
        anim.Visible = true;
    }

    void Update()
    {
        counter += Time.deltaTime;
        if (counter >= destroyAfter)
        {
            // Pushes the counter far below zero so this branch does not run again during the
            // one-second wait.
            counter   = -100000f;
            anim.Visible = false;
            Destroy(gameObject, 1f);
        }
    }

    public void SetText(string text)
    {
        GetComponentInChildren<TextMeshPro>().text = text;
    }
}
