/*
 * Declares spawn and despawn hooks for pooled objects, plus a read-only gameObject property that a
 * MonoBehaviour implementer already satisfies through its inherited Component.gameObject.
 */
using UnityEngine;

public interface CCPoolObject {
	
    void OnSpawn();
	
    void OnDespawn();
	
    GameObject gameObject { get; }
}
