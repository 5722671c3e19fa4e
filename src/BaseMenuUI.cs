using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A menu of the MenuManagerUI stack: its Spine animation, its buttons and its enter/exit coroutines.
/// </summary>
public abstract class BaseMenuUI : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic _anim;

    private TrackEntry _playing;

    public abstract MenuType Type { get; }

    public bool Interactable { get; private set; } = true;

    // Only the latest animation counts: one replaced on the track never completes.
    public bool IsAnimating => _playing != null && gameObject.activeInHierarchy;

    protected SkeletonGraphic Anim => _anim;

    public IEnumerator Enter(StackOperation operation, BaseMenuUI fromMenu, object[] data)
    {
        _playing = null;
        SetInteractibleUI(true);
        yield return OnEnter(operation, fromMenu, data ?? new object[0]);
    }

    public IEnumerator Exit(StackOperation operation, BaseMenuUI toMenu)
    {
        yield return OnExit(operation, toMenu);
    }

    protected abstract IEnumerator OnEnter(StackOperation operation, BaseMenuUI fromMenu, params object[] data);

    protected abstract IEnumerator OnExit(StackOperation operation, BaseMenuUI toMenu);

    protected IEnumerator PlayAnimation(string name)
    {
        var entry = Anim.AnimationState.SetAnimation(0, name, false);
        _playing = entry;

        yield return new WaitForSpineAnimationComplete(entry);

        if (_playing == entry)
            _playing = null;
    }

    protected void SetInteractibleUI(bool interactable)
    {
        Interactable = interactable;

        foreach (var button in GetComponentsInChildren<Button>(true))
            button.interactable = interactable;
    }

    protected void SetMenuSkin(string skin)
    {
        Anim.Skeleton.SetSkin(skin);
    }

    /// <summary>
    /// Cancels a booster waiting for a tile and waits until the game can be restarted.
    /// </summary>
    protected static IEnumerator WaitForGameIdle()
    {
        var game = Game.Instance;

        if (game.State == GameState.UpgradeBooster)
            game.CancelUpgradeBooster();
        else if (game.State == GameState.HammerBooster)
            game.CancelHammerBooster();

        yield return new WaitUntil(() => game.State == GameState.WaitForTurn || game.State == GameState.End);
    }
}
