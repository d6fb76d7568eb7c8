/*
 * Builds a one-of-many skill picker used before the game starts. It creates one element per entry
 * in Skills.Inst.skills, and each element gets the checkboxes of all the others. Elements follow
 * the array order, so SelectedSkill is an index into it, with byte.MaxValue meaning none. Show and
 * Hide animate the panel in and out, and it is deactivated once the move ends. Leaving BEFORE_GAME
 * hides it and removes any info panel.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class GUISkillSelection : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabSkillSelectionElement;
	[SerializeField] private GameObject prefabSkillInfo;

	[Space]
    [Header("References")]
	[SerializeField] private ElvizoAnim selfAnim;
	[SerializeField] private Transform posVisilble;
	[SerializeField] private Transform posInvisilble;
	[SerializeField] private ElvizoMenuScrollview scrollView;
	[SerializeField] private TextMeshPro textButtonSkillMid;
    [SerializeField] private TextMeshPro textButtonSkillTop;
	[SerializeField] private TextMeshPro textButtonSkillBottom;

	public byte SelectedSkill { get; protected set; } = byte.MaxValue;

	private GameObject instInfoPanel;
	private List<GUISkillSelectionElement> instElements = new List<GUISkillSelectionElement>();
	private bool isShown = false;
    private Network network;
	/// <summary>
	/// Countdown in seconds until the panel object is deactivated after Hide. 0 means nothing is
	/// pending.
	/// </summary>
	private float deactivateGameobjectIn = 0f;

    void Start ()
    {
		network = GameObject.FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;
        
        textButtonSkillMid.text = GenLanguage.Translate("Skill");
        textButtonSkillTop.text = "";
        textButtonSkillBottom.text = "";

		for (int i = 0; i < Skills.Inst.skills.Length; i++)
		{
			GameObject instElement = Instantiate(prefabSkillSelectionElement, scrollView.transform);
			instElement.GetComponent<GUISkillSelectionElement>().GUISkillSelection = this;
			instElement.GetComponent<GUISkillSelectionElement>().SkillInfo = Skills.Inst.skills[i];
			instElements.Add(instElement.GetComponent<GUISkillSelectionElement>());
			scrollView.AddElement(instElement.transform);
		}
		// Wiring runs only after all elements exist. With 3 skills, each element gets the other 2
		// checkboxes.
		for (int i = 0; i < instElements.Count; i++)
        {
			List<ElvizoMenuCheckbox> otherCheckboxes = new List<ElvizoMenuCheckbox>();
			for (int j = 0; j < instElements.Count; j++)
			{
				if (j != i)
					otherCheckboxes.Add(instElements[j].GetComponentInChildren<ElvizoMenuCheckbox>());
			}
			instElements[i].OtherCheckBoxes = otherCheckboxes.ToArray();
        }

		// The picker starts inactive and only Show brings it back.
		selfAnim.gameObject.SetActive(false);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState != GameState.BEFORE_GAME)
        {
            this.Hide();
            // Hide removes the info panel only while the picker is shown, so it is also removed
            // here in case the picker is already hidden.
            if (instInfoPanel != null)
            {
                Destroy(instInfoPanel);
                instInfoPanel = null;
            }
        }
    }

    void Update ()
    {
        if ( deactivateGameobjectIn > 0f )
        {
            deactivateGameobjectIn -= Time.deltaTime;
            if ( deactivateGameobjectIn <= 0f )
            {
                deactivateGameobjectIn = 0f;
				selfAnim.gameObject.SetActive(false);
            }
        }
    }

	public void Show()
	{
        if(network.State == GameState.BEFORE_GAME)
        {
            if ( !isShown )
            {
                // Clearing the countdown stops a recent Hide from switching the panel off after it
                // reopens.
                deactivateGameobjectIn = 0f;
                isShown = true;
                selfAnim.gameObject.SetActive(true);
                selfAnim.transform.localPosition = posInvisilble.localPosition;
                selfAnim.transform.localScale = posInvisilble.localScale;

                // The transform is snapped to the hidden pose and the animation then targets the
                // visible pose, so the panel slides in from hidden.
                selfAnim.LocalPosition = posInvisilble.localPosition;
                selfAnim.Scale = posInvisilble.localScale;
                selfAnim.LocalPosition = posVisilble.localPosition;
                selfAnim.Scale = posVisilble.localScale;
            }
        }
	}

	public void Hide()
	{
		if(isShown)
        {
			if ( instInfoPanel != null )
			{
				Destroy(instInfoPanel);
				instInfoPanel = null;
			}
			isShown = false;
			selfAnim.LocalPosition = posInvisilble.localPosition;
            selfAnim.Scale = posInvisilble.localScale;
			// Deactivation waits exactly the mover's travel time, so the slide-out can finish.
			deactivateGameobjectIn = selfAnim.GetComponent<ElvizoAnimMover>().MoveTime;
		}
	}

	public bool IsShown { get { return this.isShown; } }

	public void SkillSelectionChanged(SkillInfo currentSkill)
	{
		// The argument is not used. Every checkbox is scanned, and if several are checked the last
		// one wins.
		bool noSkillDown = true;
		for (int i = 0; i < instElements.Count; i++)
		{
			if(instElements[i].GetComponentInChildren<ElvizoMenuCheckbox>().IsChecked)
			{
				noSkillDown = false;
				this.textButtonSkillMid.text = "";
                this.textButtonSkillTop.text = GenLanguage.Translate("Skill");
				this.textButtonSkillBottom.text = "[" + GenLanguage.Translate(instElements[i].SkillInfo.skillName) + "]";
				// Checking the third element, for example, sets SelectedSkill to 2 and shows that
				// skill's translated name in brackets.
				this.SelectedSkill = (byte)i;
			}
		}
		if (noSkillDown)
		{
			this.textButtonSkillMid.text = GenLanguage.Translate("Skill");
			this.textButtonSkillTop.text = "";
			this.textButtonSkillBottom.text = "";
			this.SelectedSkill = byte.MaxValue;
		}
	}

	public void ShowInfoPanel(SkillInfo skillInfo)
	{
		// Only one info panel exists at a time.
		if ( instInfoPanel != null )
		{
			Destroy(instInfoPanel);
			instInfoPanel = null;
		}
			
		instInfoPanel = Instantiate(prefabSkillInfo, this.transform);
		instInfoPanel.transform.localPosition = Vector3.zero;
		instInfoPanel.GetComponent<GUISkillInfoPanel>().SkillInfo = skillInfo;
	}
}
