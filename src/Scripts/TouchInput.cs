/*
 * Turns touch input into grid moves and camera control, but only while the game is running and not
 * finished. Dragging one finger flags the neighbouring tile in the drag direction as current each
 * time the finger's rounded world position shifts by a whole unit, then measures again from the
 * new point. Two fingers pinch to zoom the orthographic camera and pan it by their average
 * movement. Start fixes landscape orientation and, on desktop, a starting camera size.
 */
using UnityEngine;
using System;
using Core;
using Vector2 = UnityEngine.Vector2;

public class TouchInput : MonoBehaviour
{
    #region fields

    private Game game;

    private Vector2 start;
    private Vector2 movement;

    private float orthoZoomSpeed = 0.3f;
    private float orthoSwipeSpeed = 0.05f;

    #endregion fields

    #region methods

    private void Start()
    {
        game = Game.GetInstance();

        Screen.orientation = ScreenOrientation.LandscapeLeft;

        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            this.camera.orthographicSize = 5.25f;
        }
    }

    private void Update()
    {
        if (game.Running && !game.Finished)
        {
            if (Input.touchCount > 0)
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        start = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        // Rounds to the nearest whole world unit by adding 0.5 and truncating, so
                        // 2.6 becomes 3; truncation goes toward zero, so -0.7 becomes 0.
                        start.x = (int)(start.x + 0.5f);
                        start.y = (int)(start.y + 0.5f);
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                        pos.x = (int)(pos.x + 0.5f);
                        pos.y = (int)(pos.y + 0.5f);

                        // After a horizontal move, start is reset to the current point, so the
                        // vertical test below sees no difference and a diagonal drag gives only
                        // the horizontal move in that frame.
                        if (Math.Abs(start.x - pos.x) >= 1.0f)
                        {
                            // Only the sign is used: a jump from 2 to 4 still flags just one
                            // neighbour, to the right.
                            int diff = (int)(pos.x - start.x);
                            Direction direction = diff < 0 ? Direction.LEFT : Direction.RIGHT;
                            game.FlagNeighbour(direction, TileFlag.CURRENT);
                            start = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                            start.x = (int)(start.x + 0.5f);
                            start.y = (int)(start.y + 0.5f);
                        }

                        if (Math.Abs(start.y - pos.y) >= 1.0f)
                        {
                            int diff = (int)(pos.y - start.y);
                            Direction direction = diff < 0 ? Direction.DOWN : Direction.UP;
                            game.FlagNeighbour(direction, TileFlag.CURRENT);
                            start = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                            start.x = (int)(start.x + 0.5f);
                            start.y = (int)(start.y + 0.5f);
                        }
                    }
                }
                else
                if (Input.touchCount == 2)
                {
                    Touch firstTouch = Input.GetTouch(0);
                    Touch secondTouch = Input.GetTouch(1);
 
                    // Find the position in the previous frame of each touch.
                    Vector2 firstTouchPrevPos = firstTouch.position - firstTouch.deltaPosition;
                    Vector2 secondTouchPrevPos = secondTouch.position - secondTouch.deltaPosition;
 
                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (firstTouchPrevPos - secondTouchPrevPos).magnitude;
                    float touchDeltaMag = (firstTouch.position - secondTouch.position).magnitude;
 
                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                    // For example, a finger distance going from 100 to 80 gives 20, and times 0.3
                    // the orthographic size grows by 6, zooming out.
                    if (camera.isOrthoGraphic)
                    {
                        camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                        // The size is clamped to between 3 and 20 world units before it is
                        // assigned.
                        float orthoSize = Mathf.Max(camera.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed, 3.0f);
                        orthoSize = Math.Min(orthoSize, 20.0f);
                        camera.orthographicSize = orthoSize;
                    }

                    // Previous minus current position moves the camera against the drag, so the
                    // board follows the fingers; if both fingers move 40 pixels right, the camera
                    // moves 2 units left.
                    float xTrans = ((firstTouchPrevPos.x - firstTouch.position.x) + (secondTouchPrevPos.x - secondTouch.position.x)) / 2;
                    float yTrans = ((firstTouchPrevPos.y - firstTouch.position.y) + (secondTouchPrevPos.y - secondTouch.position.y)) / 2;

                    xTrans *= orthoSwipeSpeed;
                    yTrans *= orthoSwipeSpeed;

                    camera.transform.Translate(xTrans, yTrans, 0.0f);
                }
            }
        }
    }

    #endregion methods
}
