/*
 * Stores a LineRenderer and PolygonCollider2D given to its constructor; nothing else is defined.
 */
using UnityEngine;

public class LiRenderManger :MonoBehaviour
{
    LineRenderer line;
    PolygonCollider2D poly2D;

    LiRenderManger (LineRenderer _line , PolygonCollider2D _poly2D) {
        line = _line;
        poly2D = _poly2D;
    }
}
