/*
 * Label showing a checkpoint number; setting CPNumber stores it and writes it into the serialized
 * TextMeshPro text, which must be assigned.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class CustomMapCheckpointNumber : MonoBehaviour
{
    [SerializeField] private TextMeshPro textCheckpointNumber;
    private int cpNumber;

    void Start()
    {

    }

    void Update()
    {

    }


    public int CPNumber {
        get => cpNumber;
        set {
            cpNumber = value;
            textCheckpointNumber.text = cpNumber.ToString();
        }
    }

}
