/*
 * One row of the skill picker. It shows a translated skill name and, when its checkbox is ticked,
 * unticks the others before asking GUISkillSelection to recompute the selection.
 */
using UnityEngine;
using TMPro;

public class GUISkillSelectionElement : MonoBehaviour
{
    [SerializeField] private ElvizoMenuCheckbox ownCheckbox;
    [SerializeField] private TextMeshPro textMeshSkillTitle;

	private SkillInfo skillInfo;

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}

	public SkillInfo SkillInfo
	{
		get { return this.skillInfo; }
		set { this.skillInfo = value; this.textMeshSkillTitle.text = GenLanguage.Translate(skillInfo.skillName); }
	}

	public void CheckedChanged()
	{
		if(ownCheckbox.IsChecked)
		{
			for (int i = 0; i < OtherCheckBoxes.Length; i++)
			{
				OtherCheckBoxes[i].IsChecked = false; //Other checkboxes now false
			}
		}
		GUISkillSelection.SkillSelectionChanged(this.SkillInfo);
	}

	/// <summary>
	/// GUISkillSelection.Start sets both properties, and they must be set before any check change
	/// or info click.
	/// </summary>
	public GUISkillSelection GUISkillSelection { get; set; }
	public ElvizoMenuCheckbox[] OtherCheckBoxes { get; set; }

	public void InfoButtonClick()
	{
		this.GUISkillSelection.ShowInfoPanel(this.SkillInfo);
	}
}
