/*
 * A spinning pickup cube that, the first time an eligible player triggers it, hands the pickup to
 * SkillBoxManager, which sends it over the network.
 */
using UnityEngine;

public class SkillBox : MonoBehaviour
{
    [SerializeField] private float pickupCooldown = 1.0f;
    public int ID { get; private set; } = -1;

    [SerializeField] private Transform cube;
    [SerializeField] private Vector3 cubeRotation;

    private SkillBoxManager manager;
    private bool pickedUp;

    public bool ActivelyPicksRandomSkill { get; set; }

    public void Setup(int id, SkillBoxManager skillBoxManager)
    {
        ID = id;
        manager = skillBoxManager;
    }

    private void Update()
    {
        cube.Rotate(cubeRotation * Time.deltaTime, Space.Self);
    }

    private void OnTriggerEnter(Collider c)
    {
        if (!pickedUp)
        {
            if (c.tag == "Player")
            {
                PlayerMovement pm = c.GetComponent<PlayerMovement>();
                // A pickup needs a PlayerMovement that allows external influence and whose
                // SkillBoxCooldown has run out; that cooldown is then set to pickupCooldown.
                if (pm && pm.AllowExternalInfluence(null) && pm.SkillBoxCooldown <= 0.0f)
                {
                    pickedUp = true;
                    pm.SkillBoxCooldown = pickupCooldown;
                    // The integer Random.Range excludes its upper bound, so an active random pick
                    // gives 0, 1 or 2; a value of -1 lets the manager's strategy choose the skill.
                    manager.PickupBox(pm, this, ActivelyPicksRandomSkill ? UnityEngine.Random.Range(0, 3) : -1);
                }
            }
        }
    }

    public void DestroyAndPickupAnim()
    {
        GameObject anim = Instantiate(Resources.Load<GameObject>("Skills/SkillBox Pickup Animation"), transform);
        Destroy(gameObject, anim.GetComponent<SkillBoxPickupAnimation>().animTime * 1 + 0.05f);
    }
}
