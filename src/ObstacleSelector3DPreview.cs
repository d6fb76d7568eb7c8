/*
 * Shows 3D previews of a category's obstacles in a scroll view. The panel rises when the network
 * enters AUTHORING and lowers in any other state or while the edit window is visible. AddObstacle
 * turns an obstacle prefab into a preview on the menu UI layer without colliders, wraps it in a
 * container and adds it to the scroll view. Clear removes all previews. Hiding deactivates the
 * previews one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSelector3DPreview : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] Vector3 offset = Vector3.zero;

    [Space]
    [Header("References")]
    [SerializeField] ElvizoMenuScrollview scrollView;
    [SerializeField] ElvizoAnim elvizoAnim;
    [SerializeField] Transform posUp;
    [SerializeField] Transform posDown;

    Network network;
    bool panelShown = false;
    /// <summary>
    /// Holds the container objects, not the obstacle instances; destroying a container also removes
    /// its preview.
    /// </summary>
    List<GameObject> instObstacles = new List<GameObject>();
    bool isEditWindowVisible = false;

    private void Start()
    {
        network = FindObjectOfType<Network>();
        network.GameStateChange += Network_GameStateChange;

        showPanel(false);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.AUTHORING)
        {
            //GameState moving to authoring
            showPanel(true);
        }
        else
        {
            showPanel(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void showPanel(bool shown)
    {
        panelShown = shown;

        if (shown)
        {
            elvizoAnim.LocalPosition = posUp.localPosition;
            elvizoAnim.LocalRotation = posUp.localRotation.eulerAngles;

            // On show, previews are reactivated immediately.
            for (int i = 0; i < instObstacles.Count; i++)
            {
                instObstacles[i].SetActive(panelShown);
            }
        }
        else
        {
            elvizoAnim.LocalPosition = posDown.localPosition;
            elvizoAnim.LocalRotation = posDown.localRotation.eulerAngles;

            // Deactivation is deferred one second. delayedDisableObjs reads panelShown at that
            // moment, so if the panel was shown again in the meantime the previews stay active.
            Invoke("delayedDisableObjs", 1f);
        }
    }

    private void delayedDisableObjs()
    {
        for (int i = 0; i < instObstacles.Count; i++)
        {
            instObstacles[i].SetActive(panelShown);
        }
    }

    public bool IsEditWindowVisible
    {
        get
        {
            return isEditWindowVisible;
        }
        set
        {
            bool oldValue = isEditWindowVisible;

            isEditWindowVisible = value;

            // The panel appears only in AUTHORING while the edit window is hidden.
            if (oldValue != isEditWindowVisible)
                showPanel(network.State == GameState.AUTHORING && !isEditWindowVisible);
        }
    }

    public void AddObstacle(EvolvableObstacle evolvable)
    {
        // Previews the variant the inventory has selected for this basic obstacle.
        int obstacleID = Inventory.SelectedAssosiatedObstacle(evolvable.basicObstacle);

        ObstacleContainer obstacle = ObstaclesContainer.Inst.GetObstacleByID(obstacleID);

        // The container is the scroll element, and the per-obstacle offset, rotation and scale
        // apply to the instance inside it.
        GameObject cont = new GameObject("Obstacle Preview");
        GameObject inst = Instantiate(obstacle.prefab, transform);

        Obstacle instObs = inst.GetComponent<Obstacle>();
        instObs.IncreaseSyncNotSet();

        // Exact type match, so subclasses of ObstaclePortal are not affected.
        if (instObs.GetType() == typeof(ObstaclePortal))
        {
            ((ObstaclePortal)instObs).IsPortalActive = false;
        }

        // Puts the preview on the ElvizoMenuUI layer and strips its colliders so it is display
        // only.
        Utils.SetLayerRecursively(inst, LayerMask.NameToLayer("ElvizoMenuUI"));
        ObstaclePlacerPC.removeCollidersRec(inst.transform);

        cont.transform.parent = scrollView.transform;
        inst.transform.parent = cont.transform;

        inst.transform.localPosition = offset + new Vector3(obstacle.previewOffset.x, obstacle.previewOffset.y, obstacle.previewOffset.z);
        // The fixed (0, 90, -90) base rotation is combined with the obstacle's own preview
        // rotation.
        inst.transform.localRotation = Quaternion.Euler(0, 90, -90) * Quaternion.Euler(obstacle.previewRotation.x, obstacle.previewRotation.y, obstacle.previewRotation.z);
        inst.transform.localScale = new Vector3(obstacle.previewScale, obstacle.previewScale, obstacle.previewScale);

        instObstacles.Add(cont);

        scrollView.AddElement(cont.transform);
    }

    public void Clear()
    {
        scrollView.ClearElements();

        for (int i = 0; i < instObstacles.Count; i++)
        {
            Destroy(instObstacles[i]);
        }

        // A fresh list replaces the destroyed containers.
        instObstacles = new List<GameObject>();
    }
}
