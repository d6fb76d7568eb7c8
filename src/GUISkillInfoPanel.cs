/*
 * Pops a skill title and description panel open by scaling it up from zero. Closing shrinks it and
 * destroys it 0.1 s later.
 */
using UnityEngine;
using TMPro;

public class GUISkillInfoPanel : MonoBehaviour
{
    [SerializeField] private ElvizoAnim selfAnim;
    [SerializeField] private TextMeshPro textTitle;
    [SerializeField] private TextMeshPro textDescription;
    void Start ()
    {
        selfAnim.transform.localScale = new Vector3(0f, 0f, 1f);
        selfAnim.Scale = new Vector3(0f, 0f, 1f);
        // The scale is snapped to zero and then targeted to full size, so the panel grows in.
        // SkillInfo must be assigned before Start, as GUISkillSelection does right after
        // instantiating.
        selfAnim.Scale = new Vector3(1f, 1f, 1f);

        textTitle.text = GenLanguage.Translate(SkillInfo.skillName);
        textDescription.text = GenLanguage.Translate(SkillInfo.skillDescription);
    }

    void Update ()
    {
        
    }

    public void ButtonCloseClick()
    {
        selfAnim.Scale = new Vector3(0f, 0f, 1f);
        Destroy(this.gameObject, 0.1f);
    }

    public SkillInfo SkillInfo{ get;set; }

}
