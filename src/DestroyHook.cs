/*
 * Destroys alternateTarget when one is assigned, otherwise its own GameObject.
 */
using UnityEngine;

public class DestroyHook : MonoBehaviour {

    public GameObject alternateTarget;

    public void ANIMEVENT_Destroy()
    {
        GameObject target = (alternateTarget == null) ? gameObject : alternateTarget;
        Destroy(target);
    }
    

}
