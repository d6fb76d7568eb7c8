/*
 * Groups evolvable obstacles into categories and finds which evolvable obstacle an obstacle ID
 * belongs to. The single instance is created on the first Inst access, and
 * ObstaclesXMLParser.ImportXMLFile runs right after; categories must be filled before either
 * lookup runs. An evolvable obstacle is identified by its basicObstacle ID and can list further
 * IDs in its evolution rods. Equality between evolvable obstacles compares only that base ID.
 */
using UnityEngine;

public class ObstacleCategories
{
    [SerializeField]
    public ObstacleCategory[] categories;

    private static ObstacleCategories cachedInstance;

    public static ObstacleCategories Inst
    {
        get
        {
            if (cachedInstance==null)
            {
                // Assigned before the import, so any read of Inst during the import returns this
                // object instead of starting a second import.
                cachedInstance = new ObstacleCategories();
                ObstaclesXMLParser.ImportXMLFile();
            }
            return cachedInstance;
        }
    }

    /// <summary>
    /// Searches categories and obstacles in array order and returns the first evolvable obstacle
    /// whose base ID, or any ID in any of its rods, equals obstacleID, or null if none does. For
    /// example, an evolvable with base 5 and a rod holding {7, 8} is returned for 5, 7 or 8.
    /// </summary>
    public EvolvableObstacle GetBaseEvolvableObstacle(int obstacleID)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            for (int j = 0; j < categories[i].obstacles.Length; j++)
            {
                if (categories[i].obstacles[j].basicObstacle==obstacleID)
                {
                    return categories[i].obstacles[j];
                }
                for (int k = 0; k < categories[i].obstacles[j].evolutionRods.Length; k++)
                {
                    for (int h = 0; h < categories[i].obstacles[j].evolutionRods[k].obstacles.Length; h++)
                    {
                        if (categories[i].obstacles[j].evolutionRods[k].obstacles[h] == obstacleID)
                        {
                            return categories[i].obstacles[j];
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetBaseEvolvableObstacle, but it matches only the base ID and ignores rod
    /// members.
    /// </summary>
    public EvolvableObstacle GetEvolvableByBaseID(int baseID)
    {
        for (int i = 0; i < categories.Length; i++)
        {
            for (int j = 0; j < categories[i].obstacles.Length; j++)
            {
                if (categories[i].obstacles[j].basicObstacle == baseID)
                {
                    return categories[i].obstacles[j];
                }
            }
        }
        return null;
    }

}

[System.Serializable]
public class ObstacleCategory
{
    public Sprite icon;
    public string categoryName = "";
    public EvolvableObstacle[] obstacles = new EvolvableObstacle[0];
}


[System.Serializable]
public class EvolvableObstacle
{
    public float dropProbability = 1f;
    public string obstacleName = "";
    [TextArea(1, 10)]
    public string obstacleDescription = "";
    public int basicObstacle = -1;
    public EvolutionRod[] evolutionRods = new EvolutionRod[0];
    public bool isUnlockedFromBeginning = false;

    /// <summary>
    /// Two evolvable obstacles are equal when they have the same runtime type and the same
    /// basicObstacle, whatever their names, rods or probabilities.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if ((object)this==obj)
        {
            return true;
        }
        if (GetType() != obj.GetType())
        {
            return false;
        }
        return basicObstacle == ((EvolvableObstacle)obj).basicObstacle;
    }

    /// <summary>
    /// Two nulls compare equal, and a null compared with a non-null is unequal in either order,
    /// because Equals returns false for a null argument.
    /// </summary>
    public static bool  operator==(EvolvableObstacle el0, EvolvableObstacle el1)
    {
        if ((object)el0 == null && (object)el1 == null)
        {
            return true;
        }
        if ((object)el0 == null && (object)el1 != null)
        {
            return false;
        }
        return el0.Equals(el1);
    }

    public static bool operator !=(EvolvableObstacle el0, EvolvableObstacle el1)
    {
        return !(el0 == el1);
    }
}

[System.Serializable]
public class EvolutionRod
{
    public int[] obstacles = new int[0];
}
