/*
 * Recycles objects tagged Tree by moving them 120 units forward when they leave this trigger.
 */
using UnityEngine;

public class Colletor : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Tree"))
        {

            col.gameObject.transform.position += Vector3.forward * 120f;
        }
    }
}
