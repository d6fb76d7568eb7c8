/*
 * Shows one line of the host obstacle list, either as a category header or as an obstacle with an
 * on/off checkbox. Each property writes straight through to its text or checkbox, so the values
 * read back are always what is on screen.
 */
using TMPro;
using UnityEngine;

public class HostSettingObstacle : MonoBehaviour
{
    [SerializeField] private GameObject isCategoryObj;
    [SerializeField] private GameObject isNotCategoryObj;
    [SerializeField] private TextMeshPro categoryNameText;
    [SerializeField] private TextMeshPro obstacleNameText;
    [SerializeField] private ElvizoMenuCheckbox checkbox;

    private bool isCategory;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Switches between the header look and the obstacle look by activating exactly one of the two
    /// child objects.
    /// </summary>
    public bool IsCategory
    {
        get { return isCategory; }
        set
        {
            isCategory = value;
            isCategoryObj.SetActive(isCategory);
            isNotCategoryObj.SetActive(!isCategory);
        }
    }
    public string CategoryName
    {
        get { return categoryNameText.text; }
        set { categoryNameText.text = value; }
    }
    public string ObstacleName
    {
        get { return obstacleNameText.text; }
        set { obstacleNameText.text = value; }
    }
    public bool IsEnabled
    {
        get { return checkbox.IsChecked; }
        set { checkbox.IsChecked = value; }
    }

    /// <summary>
    /// HostSettings gives category headers -1 here and gives obstacle rows the obstacle's base ID.
    /// </summary>
    public int ObstacleBaseID { get; set; }
}
