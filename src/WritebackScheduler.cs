using UnityEngine;

public class WritebackScheduler : MonoBehaviour
{
    [SerializeField] float writebackFrequency = 4;

    float writebackCounter = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        writebackCounter += Time.deltaTime;
        if (writebackCounter >= writebackFrequency) {
            writebackCounter = 0;

            FileManager.WriteFile();
        }
    }

    void OnApplicationQuit() {
        FileManager.WriteFileNoThread();
    }
}
