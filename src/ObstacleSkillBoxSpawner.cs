/*
 * Spawns a skill box at a fixed point once the game reaches GAME state, then waits until that box
 * is picked up before counting down to the next one. Start subscribes to the manager's pickup
 * event, Update runs the countdown and requests a box when it crosses zero, and OnDestroy
 * unsubscribes. A pickup is matched to this spawner by comparing positions, not object references.
 */
using UnityEngine;

public class ObstacleSkillBoxSpawner : Obstacle
{
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private float skillBoxCooldown = 4;
    [SerializeField] private GameObject initialPreviewSkillBox;

    private SkillBoxManager _skillBoxManager;
    private float _cooldown;

    protected void Start()
    {
        base.Start();
        _cooldown = skillBoxCooldown;
        _skillBoxManager = FindObjectOfType<SkillBoxManager>();
        if (_skillBoxManager != null)
        {
            _skillBoxManager.PickUpSkillBox += _skillBoxManager_PickUpSkillBox;
        }
    }

    protected void Update()
    {
        base.Update();

        if (_skillBoxManager == null || network == null || network.State != GameState.GAME)
        {
            return;
        }

        // The editor preview box is removed on the first frame that reaches GAME state.
        if (initialPreviewSkillBox != null)
        {
            Destroy(initialPreviewSkillBox);
            initialPreviewSkillBox = null;
        }

        // After a spawn the cooldown stays at or below zero, so no more boxes are requested until
        // the pickup handler resets it.
        if (_cooldown > 0)
        {
            _cooldown -= Time.deltaTime;
            if (_cooldown <= 0)
            {
                SkillBox skillBox = _skillBoxManager.RequestSpawnSkillBox(spawnPoint.position);
                if (skillBox != null)
                {
                    skillBox.ActivelyPicksRandomSkill = true;
                }
            }
        }
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (_skillBoxManager == null)
        {
            return;
        }

        _skillBoxManager.PickUpSkillBox -= _skillBoxManager_PickUpSkillBox;
    }

    private void _skillBoxManager_PickUpSkillBox(Vector3 position)
    {
        if (!isSelf(position))
        {
            return;
        }

        _cooldown = skillBoxCooldown;
    }

    private bool isSelf(Vector3 position)
    {
        // A pickup within 0.2 units of spawnPoint counts as this spawner's box.
        return Vector3.Distance(spawnPoint.position, position) <= 0.2f;
    }
}
