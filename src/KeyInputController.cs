/*
 * Turns arrow-key presses into moves, at most one per frame; Turn ignores presses outside the
 * waiting state.
 */
using UnityEngine;

public class KeyInputController : MonoBehaviour
{
    private void Update()
    {
        var game = MonoSingleton<Game>.Instance;
        if (Input.GetKeyDown(KeyCode.RightArrow))
            game.Turn(TurnType.Right);
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
            game.Turn(TurnType.Left);
        else if (Input.GetKeyDown(KeyCode.UpArrow))
            game.Turn(TurnType.Up);
        else if (Input.GetKeyDown(KeyCode.DownArrow))
            game.Turn(TurnType.Down);
    }
}
