/*
 * Caches its Animator at Start; Remove destroys the whole explosion GameObject.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
    public float timeBeforeDestroy;
    public Animator animator;

    // Use this for initialization
    void Start ()
    {
        animator = GetComponent<Animator>();
    }

    void Remove()
    {
        Destroy(gameObject);
    }
}
