using UnityEngine;

public class bazookaScript : MonoBehaviour {
    public GameObject bazooka;

    /// <summary>
    /// Puts the bazooka away when its enemy dies.
    /// </summary>
    public void OnDeath() {
        bazooka.SetActive(false);
    }
}
