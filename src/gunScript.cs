using UnityEngine;

public class gunScript : MonoBehaviour {
    public GameObject gun;

    /// <summary>
    /// Puts the gun away when its enemy dies.
    /// </summary>
    public void OnDeath() {
        gun.SetActive(false);
    }
}
