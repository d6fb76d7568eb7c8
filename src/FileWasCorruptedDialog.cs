/*
 * A dialog that starts collapsed, with y scale 0, empty text and its child hidden. ShowDialog
 * expands it and shows a translated message about an unreadable save file. ConfirmClick collapses
 * it and destroys the object after a short delay.
 */
using UnityEngine;

public class FileWasCorruptedDialog : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoAnim textMeshInfo;
    [SerializeField] private GameObject childObj;
    /// <summary>
    /// Lets ShowDialog run the setup if Start has not run yet; the flag keeps the later Start from
    /// collapsing the dialog again.
    /// </summary>
    private bool inited;

    void Start()
    {
        if (!inited)
        {
            transform.localScale = new Vector3(1, 0, 1);
            GetComponent<ElvizoAnim>().Scale = new Vector3(1, 0, 1);
            textMeshInfo.GetComponent<TMPro.TextMeshPro>().text = "";
            textMeshInfo.Text = "";
            childObj.SetActive(false);
            inited = true;
        }
    }

    void Update()
    {
    }

    public void ConfirmClick()
    {
        GetComponent<ElvizoAnim>().Scale = new Vector3(1, 0, 1);
        Destroy(gameObject, 0.1501f);
    }

    public void ShowDialog()
    {
        if (!inited)
        {
            // Calling Start directly performs the collapsed setup before the dialog is expanded.
            Start();
        }
        childObj.SetActive(true);
        GetComponent<ElvizoAnim>().Scale = new Vector3(1, 1, 1);
        textMeshInfo.GetComponent<TMPro.TextMeshPro>().text = "";
        textMeshInfo.Text = "";
        textMeshInfo.Text = GenLanguage.Translate("Your savegame file couldn't be read, thus your progress has been resetted. To restore, please contact support@studio.example");
    }
}
