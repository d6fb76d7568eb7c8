/*
 * Polls ServerInfo.SkillsEnabled about once per second. Only when the value flips does it show or
 * hide the skills button and move the build button to the left or right slot.
 */
using UnityEngine;

public class GUISkillsEnabledHandler : MonoBehaviour
{
    [SerializeField] private GameObject skillsButton;
    [SerializeField] private Transform buildButton;
	[SerializeField] private Transform buildButtonPosLeft;
	[SerializeField] private Transform buildButtonPosRight;
	private float checkCounter = 0f;
	/// <summary>
	/// Starts true, so if skills are enabled on the first poll nothing changes and the scene's own
	/// layout stays.
	/// </summary>
	private bool areSkillsEnabled = true;

	void Start ()
    {
		
	}

	void Update ()
	{
		this.checkCounter += Time.deltaTime;
		if(checkCounter >= 1f)
		{
			checkCounter = 0f;
			this.SkillsEnabled = ServerInfo.SkillsEnabled;
		}
	}

	public bool SkillsEnabled
	{
		get { return this.areSkillsEnabled; }
		set {
            bool last = this.areSkillsEnabled;
            this.areSkillsEnabled = value;
            if ( last != this.areSkillsEnabled )
            {
                skillsButton.SetActive(areSkillsEnabled);
                buildButton.localPosition = areSkillsEnabled ? buildButtonPosLeft.localPosition : buildButtonPosRight.localPosition;
            }
            }
	}
}
