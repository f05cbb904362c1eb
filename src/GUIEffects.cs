using UnityEngine;

public class GUIEffects : MonoBehaviour {

    /// <summary>
    /// Hides this GUI element at once.
    /// </summary>
    public void DismissNow() {
        gameObject.SetActive(false);
    }
}
