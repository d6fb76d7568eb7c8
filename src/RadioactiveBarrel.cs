using UnityEngine;

/// <summary>
/// Gives a barrel a repeatable rotation derived from a seed byte and a spawn index.
/// </summary>
public class RadioactiveBarrel : MonoBehaviour
{
    [SerializeField] private Transform barrelTrans;
    [SerializeField] private bool justTurnY;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void MakeRandomRotation(byte randomIndex, int i)
    {
        int randPitch = 0; int randRoll = 0;
        // With justTurnY set, pitch and roll stay at 0 and only the yaw changes.
        if (!justTurnY)
        {
            // The seed is spread by multiplying by 258 and adding the index, with fixed offsets 0,
            // 128 and 148 so the three axes differ; results are reduced with modulus 100 for pitch
            // and roll and 360 for yaw.
            randPitch = Utils.GetRandPositiveMod(randomIndex * 258 + i, 100);
            randRoll = Utils.GetRandPositiveMod(randomIndex * 258 + i + 128, 100);
        }
        int randyaw = Utils.GetRandPositiveMod((randomIndex * 285) + i + 148, 360);
        Vector3 rotation = new Vector3(randPitch, randyaw, randRoll);
        // Rotate adds to the barrel's current rotation rather than replacing it.
        barrelTrans.transform.Rotate(rotation);
    }
}
