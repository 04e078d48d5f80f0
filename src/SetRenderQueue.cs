/*
 * At start, writes queue to the first shared material, then writes queues[i] to material i up to
 * the shorter array. If queues is null, nothing is changed.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{

    public int[] queues = null;
    public int queue = 1;

    protected void Start()
    {
        if (!renderer || !renderer.sharedMaterial || queues == null)
            return;

        renderer.sharedMaterial.renderQueue = queue;
        for (int i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; ++i)
            renderer.sharedMaterials[i].renderQueue = queues[i];
    }

}
