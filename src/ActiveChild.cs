/*
 * Makes the assigned child GameObject visible by activating it whenever activeChild is called.
 */
using UnityEngine;

public class ActiveChild : MonoBehaviour {
    public GameObject child;
    
    public void activeChild() {
        child.SetActive(true);
    }
}
