/*
 * Base class whose OnOpenFurniture is an empty hook that subclasses override.
 */
using UnityEngine;

public class FurnitureBehaviour : MonoBehaviour {

    public virtual void OnOpenFurniture()
    {
        
    }

}
