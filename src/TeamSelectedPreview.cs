/*
 * Runs a short-lived team reveal. AddPlayer stacks a name-labelled figure per player in that
 * player's team material. Update grows the whole group along curveScale, pops each figure in one
 * after another, and destroys the object once animationTime has passed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TeamSelectedPreview : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField]
    private GameObject prefabPlayer;

    [Space]
    [Header("Settings")]
    [SerializeField]
    private float spacing = 2f;
    [SerializeField]
    private float animationTime = 4f;
    [SerializeField]
    private float timeWhenPlayersScaleUp = 1f;
    [SerializeField]
    private float timePerPlayer = 0.1f;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform topSpawn;
    [SerializeField]
    private AnimationCurve curveScale;
    [SerializeField]
    private AnimationCurve curvePlayersScaleup;

    private float s;
    private int team = -1;

    private List<GameObject> instPlayers = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        s += Time.deltaTime;

        // s / animationTime runs from 0 to 1 over the lifetime, so curveScale is sampled across
        // its 0 to 1 range.
        transform.localScale = new Vector3(1f, 1f, 1f) * curveScale.Evaluate(s / animationTime);

        for (int i = 0; i < instPlayers.Count; i++)
        {
            // Player i grows during a window of length timePerPlayer that starts at
            // timeWhenPlayersScaleUp + timePerPlayer * i. With the defaults, player 2 grows from
            // 1.2 s to 1.3 s, and at s = 1.25 it gets s2 = 0.5.
            float s2 = (s - timeWhenPlayersScaleUp - (timePerPlayer * i)) / timePerPlayer;
            s2 = Mathf.Clamp(s2, 0f, 1f);
            instPlayers[i].transform.localScale = new Vector3(1f, 1f, 1f) * curvePlayersScaleup.Evaluate(s2);
        }

        if (s >= animationTime) 
        {
            Destroy(gameObject);
        }
    }

    public void AddPlayer(PlayerInfo player) 
    {
        // team is overwritten on every call and used right away, so each figure takes its own
        // player's team material.
        team = player.team;

        GameObject go = Instantiate(prefabPlayer, transform);
        // Each new figure sits spacing units above the previous one, starting at topSpawn.
        go.transform.localPosition = topSpawn.localPosition + new Vector3(0, spacing * instPlayers.Count, 0);
        go.GetComponentInChildren<TextMeshPro>().text = player.playername;
        go.transform.localScale = Vector3.zero;
        instPlayers.Add(go);
        MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            // TextMeshPro also renders through a MeshRenderer, so text renderers are skipped to
            // keep the label's font material.
            if (meshRenderers[i].transform.GetComponent<TextMeshPro>() == null) 
            {
                meshRenderers[i].sharedMaterial = TeamColors.Inst.teamMaterials[team];
            }
        }
    }
}
