using UnityEngine;

/// <summary>
/// Swipes turn the board, taps select the tile under the pointer; input is ignored while a menu
/// other than the tutorial is open.
/// </summary>
public class TouchInputController : MonoBehaviour
{
    private void Awake()
    {
        InputWrapper.Gesture += OnGesture;
    }

    private void OnDestroy()
    {
        InputWrapper.Gesture -= OnGesture;
    }

    private void OnGesture(Gesture gesture)
    {
        var stack = MenuManagerUI.Instance.Stack;
        if (stack.Count > 0 && stack[stack.Count - 1].Type != MenuType.Tutorial)
            return;

        if (gesture.Type == GestureType.Move)
            Move(gesture.Delta);
        else
            Touch();
    }

    private static void Move(Vector2 delta)
    {
        TurnType turn;
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            turn = delta.x > 0 ? TurnType.Right : TurnType.Left;
        else if (delta.y != 0)
            turn = delta.y > 0 ? TurnType.Up : TurnType.Down;
        else
            return;

        Game.Instance.Turn(turn);
    }

    private static void Touch()
    {
        Vector2 pointer = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2) Input.mousePosition;
        var tile = FindTile(pointer);

        if (tile != null)
            Game.Instance.SelectTile(tile);
    }

    /// <summary>
    /// The board tile nearest to a screen point (screen equals world here), within half a cell.
    /// </summary>
    private static Tile FindTile(Vector2 point)
    {
        var board = Game.Instance.Board;
        Tile nearest = null;
        float nearestDistance = GameSettings.Instance.TilesOffset / 2;

        for (int x = 0; x < board.Size.x; x++)
        {
            for (int y = 0; y < board.Size.y; y++)
            {
                var tile = board.GetTileAt(x, y);
                if (tile == null)
                    continue;

                var position = tile.transform.position;
                float distance = Mathf.Max(Mathf.Abs(position.x - point.x), Mathf.Abs(position.y - point.y));
                if (distance <= nearestDistance)
                {
                    nearest = tile;
                    nearestDistance = distance;
                }
            }
        }

        return nearest;
    }
}
