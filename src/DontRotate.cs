/*
 * Resets world rotation to identity every frame, cancelling parent rotation.
 */
using UnityEngine;

public class DontRotate : MonoBehaviour {

    void Update() {
        Action();
    }

    void Action() {
        transform.rotation = Quaternion.identity;
    }
}
