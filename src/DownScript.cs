/*
 * Forwards a press to the character's OnDownButtonPressed and ignores it when no character is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DownScript : MonoBehaviour
{

    public Character character;

    public void MouseDownEvent()
    {
        if (character == null) {
            return;
        }
        character.OnDownButtonPressed();
    }
}
