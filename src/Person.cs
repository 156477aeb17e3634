/*
 * Sets a person's look by material index and walks the person toward a point, destroying the
 * object on arrival when asked.
 */
using UnityEngine;

public class Person : MonoBehaviour {

    public int type = 0;
    public Material[] materials;

    private Vector3? target;
    private bool destroyOnCompletion;

    public void setType(int type) {
        
        this.type = type;

        // Only the first renderer found among this object and its children is changed.
        Renderer r = GetComponentInChildren<Renderer>();
        Material[] mats = r.sharedMaterials;
        // Only the second material slot is swapped; type must be a valid index into materials.
        mats[1] = materials[type];
        // sharedMaterials hands back a copy of the array, so the changed array has to be assigned
        // back.
        r.sharedMaterials = mats;
    }

    public void MoveTo(Vector3 point, bool destroyOnCompletion) {
        target = point;
        this.destroyOnCompletion = destroyOnCompletion;
    }

    public void Update() {
        if (target != null) {
            // Moves at 10 units per second.
            transform.position = Vector3.MoveTowards(transform.position, target.Value, 10f * Time.deltaTime);
            // Arrival is anything within 0.3 units of the target.
            if (Vector3.Distance(transform.position, target.Value) < 0.3f) {
                target = null;
                if (destroyOnCompletion) {
                    Destroy(gameObject);
                }
            }
        }
    }
}
