/*
 * On Awake, sizes and places a top wall collider above the screen and moves two flags to the
 * screen corners in world space.
 */
using UnityEngine;

public class BordersScript : MonoBehaviour {

    public Camera mainCam;

    public BoxCollider2D topWall;

    public Transform leftFlag;
    public Transform rightFlag;
    public RectTransform canvas;

    void Awake()
    {

        topWall.size = new Vector2(mainCam.ScreenToWorldPoint(new Vector3(Screen.width*2, 0, 0)).x, 1);
        // The offset is the world y of the top edge plus half the box's one-unit height.
        topWall.offset = new Vector2(0, mainCam.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y + 0.5f);

        leftFlag.position = mainCam.ScreenToWorldPoint(new Vector3(0, 0, 0));
        rightFlag.position = mainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // The canvas is sized to the world-space span between the bottom-left and top-right corner
        // flags.
        canvas.sizeDelta = new Vector2(rightFlag.position.x - leftFlag.position.x, rightFlag.position.y - leftFlag.position.y);
    }
}
