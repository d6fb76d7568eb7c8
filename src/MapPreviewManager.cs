using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Verwaltet die Map-Vorschau in den Spieleinstellungen
/// </summary>
public class MapPreviewManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] maps;
    [SerializeField]
    private Transform parentTransform;
    [SerializeField]
    private string[] mapname;
    [SerializeField]
    private TextMeshPro mapNameText;
    public int curMap;
    private GameObject curInstMap;

	// Use this for initialization
	void Start ()
    {
        // Starts at -1 so that the first MapForwards shows map 0.
        curMap = -1;
        MapForwards();
    }


	// Update is called once per frame
	void Update ()
    {
        
	}

    /// <summary>
    /// Gehe zur nächsten Map
    /// </summary>
    public void MapForwards()
    {
        // Only one preview exists at a time; the old instance is removed before the next one is
        // made.
        if (curInstMap != null)
        {
            Destroy(curInstMap);
        }
        // Wraps from the last map to the first. The mapname array must be at least as long as
        // maps.
        if (curMap >= maps.Length - 1)
        {
            curMap = 0;
        }
        else
        {
            curMap++;
        }
        

        curInstMap = Instantiate(maps[curMap], parentTransform);
        mapNameText.text = mapname[curMap];
        Debug.Log(curMap.ToString());
    }

    /// <summary>
    /// Gehe zur vorherigen Map
    /// </summary>
    public void MapBackwards()
    {
        if (curInstMap != null)
        {
            Destroy(curInstMap);
        }
        curMap--;
        // Wraps from the first map to the last.
        if (curMap < 0)
        {
            curMap = maps.Length-1;
        }
        curInstMap = Instantiate(maps[curMap], parentTransform);
        mapNameText.text = mapname[curMap];
        Debug.Log(curMap.ToString());
    }
}
