using UnityEngine;

public class GameStarter : MonoBehaviour
{
    void Start()
    {
        SharedUi.instance.LoadSubScene(2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
