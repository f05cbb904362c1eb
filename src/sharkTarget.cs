using UnityEngine;

/// <summary>
/// On the shark prefab. The fighter that spawns a copy names itself in target, and the copy kills
/// it on Start through that fighter's own death.
/// </summary>
public class sharkTarget : MonoBehaviour {
    public string target;

    void Start () {
        GameObject.Find(target).SendMessage("OnDeath");
    }
}
