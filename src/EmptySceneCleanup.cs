using UnityEngine;

public class EmptySceneCleanup : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        // When this scene starts, assets no longer referenced are freed and a garbage collection
        // is forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
