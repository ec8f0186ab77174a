/*
 * Adds one diamond to the top bar on any trigger contact and hides itself.
 */
using UnityEngine;

public class Diamond : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        TopBar.instance.UpdateDiamond(1);
        
        gameObject.SetActive(false);
    }
}
