/*
 * Keeps an edit-mode preview of one custom map element in step with its authoring object. Whenever
 * the chosen type or obstacle ID changes, Update rebuilds the preview by loading a prefab from
 * Resources, parents it under a shared scene object, and tags it with a back-reference to this
 * component. Every frame the preview copies this object's position, rotation and usually its
 * scale. A checkpoint preview also shows its checkpoint number, which is set to the lowest free
 * value when left at 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CustomMaps
{
    /// <summary>
    /// Start, Update and OnDestroy also run in the editor, so the preview tracks edits without
    /// entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class MapObject : MonoBehaviour
    {
        [SerializeField] public CustomMapObjectType type;
        [SerializeField] public int obstacleID;

        private Transform allParents;
        private Transform instObj;
        
        [Space]
        [Header("Only for checkpoints")]
        [SerializeField] public int checkpointNumber;

        /// <summary>
        /// Starts at GOAL, and both Start and SetForcedType move it off the current type, so the
        /// next Update sees a change and builds the preview.
        /// </summary>
        private CustomMapObjectType oldType = CustomMapObjectType.GOAL;
        private int oldCpNumber = -1;
        /// <summary>
        /// At -1, the first OBSTACLE frame validates the ID and rebuilds, because the check below
        /// leaves no negative ID.
        /// </summary>
        private int oldObstacleID = -1;

        void Start()
        {
            allParents = GameObject.Find("Dont touch this").transform;
            
            // Only a GOAL type can equal the initial oldType; it is moved to GROUND_0 so the first
            // Update still rebuilds.
            if (type == oldType)
            {
                if (oldType == CustomMapObjectType.GOAL)
                {
                    oldType = CustomMapObjectType.GROUND_0;
                    return;
                }

                oldType = CustomMapObjectType.GOAL;
            }   
        }

        void Update()
        {
            if (oldType != type)
            {
                oldType = type;
                // A checkpoint left at 0 gets the lowest number no other checkpoint uses.
                if (type == CustomMapObjectType.CHECKPOINT && checkpointNumber == 0)
                {
                    refreshCheckpointData();
                }
                refreshTypeRendered();
            }

            if (type == CustomMapObjectType.OBSTACLE && oldObstacleID != obstacleID)
            {
                // Negative or unknown IDs fall back to 0 before rebuilding.
                if (obstacleID < 0 || ObstaclesContainer.Inst.GetObstacleByID(obstacleID) == null)
                {
                    obstacleID = 0;
                }

                oldObstacleID = obstacleID;
                refreshTypeRendered();
            }

            // The preview sits under the shared parent rather than as a child, so it copies this
            // transform each frame.
            if (instObj != null)
            {
                instObj.position = transform.position;
                instObj.rotation = transform.rotation;
                // GOAL and ENV_OBJ previews keep the unit scale set at rebuild, checkpoint
                // previews are fixed at half size, and other types mirror this object's scale.
                if (type != CustomMapObjectType.GOAL &&
                    type != CustomMapObjectType.GOAL &&
                    type != CustomMapObjectType.ENV_OBJ)
                {
                    if (type == CustomMapObjectType.CHECKPOINT)
                    {
                        instObj.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    }
                    else
                    {
                        instObj.localScale = transform.localScale;
                    }
                }

                if (type == CustomMapObjectType.CHECKPOINT)
                {
                    // The label is rewritten when it reads 0 or the number has changed.
                    if (instObj.GetComponentInChildren<CustomMapCheckpointNumber>().CPNumber == 0 ||
                        oldCpNumber != checkpointNumber)
                    {
                        oldCpNumber = checkpointNumber;
                        instObj.GetComponentInChildren<CustomMapCheckpointNumber>().CPNumber = checkpointNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the type from code and picks an oldType that cannot equal it (GOAL for GROUND_0,
        /// GROUND_0 for any other type), then calls Update at once so the preview is rebuilt
        /// without waiting a frame.
        /// </summary>
        public void SetForcedType(CustomMapObjectType forcedType)
        {
            type = forcedType;

            if (type == CustomMapObjectType.GROUND_0)
            {
                oldType = CustomMapObjectType.GOAL;
            }
            else
            {
                oldType = CustomMapObjectType.GROUND_0;
            }

            Update();
        }

        void refreshTypeRendered()
        {
            if (instObj != null)
            {
                // DestroyImmediate works in edit mode as well as play mode, and this component
                // runs in both.
                DestroyImmediate(instObj.gameObject);
            }
            // Non-obstacle types load MapEditor/ plus the member name; for example, CHECKPOINT
            // loads MapEditor/CHECKPOINT.
            string path = "MapEditor/" + type.ToString();
            if (type == CustomMapObjectType.OBSTACLE)
            {
                // Obstacles load the prefab path from their container entry; an unknown ID leaves
                // an empty path.
                if (ObstaclesContainer.Inst.GetObstacleByID(obstacleID) != null)
                    path = ObstaclesContainer.Inst.GetObstacleByID(obstacleID).prefabPath;
                else path = "";
            }

            GameObject objSrc = Resources.Load<GameObject>(path);
            GameObject obj = null;
            if (objSrc != null)
            {
                obj = Instantiate(objSrc, allParents);
            }
            else
            {
                // When nothing loads, an empty placeholder stands in, so instObj is set after
                // every rebuild.
                obj = new GameObject("Obstacle not found");
            }
            
            obj.AddComponent<CustomMapObjBackRef>();
            obj.GetComponent<CustomMapObjBackRef>().backRef = this;
            instObj = obj.transform;
            // Update then overrides this scale for all types except GOAL and ENV_OBJ.
            instObj.localScale = Vector3.one;
            gameObject.name = type.ToString();
        }

        void refreshCheckpointData()
        {
            MapObject[] mapObjects = FindObjectsOfType<MapObject>();
            List<int> alreadyExistingCheckpointNumbers = new List<int>();

            for (int i = 0; i < mapObjects.Length; i++)
            {
                if (mapObjects[i].type == CustomMapObjectType.CHECKPOINT &&
                    mapObjects[i].transform.GetInstanceID() != transform.GetInstanceID())
                {
                    alreadyExistingCheckpointNumbers.Add(mapObjects[i].checkpointNumber);
                }
            }

            checkpointNumber = 0;
            // Picks the lowest positive number not taken; for example, others holding 1, 2 and 4
            // yield 3. Other checkpoints hold at most Length minus one values, so the loop always
            // finds a free number.
            for (int i = 0; i < mapObjects.Length + 2; i++)
            {
                if (!alreadyExistingCheckpointNumbers.Contains(i + 1))
                {
                    checkpointNumber = i + 1;
                    break;
                }
            }
        }
        
        public int CheckpointNumber
        {
            get { return checkpointNumber; }
        }
        
        public Transform CurInstObj
        {
            get { return instObj; }
        }
        /// <summary>
        /// Removes the preview together with its owner, since it lives under a different parent.
        /// </summary>
        void OnDestroy()
        {
            if (instObj != null)
            {
                DestroyImmediate(instObj.gameObject);
            }
        }
    }
}
