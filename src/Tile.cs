/*
 * Shows one board tile, keeping its grade, level and cell and placing itself on a grid spaced by
 * the settings' tile offset. Skins and animations run on a Spine skeleton, and movement uses
 * DOTween. The grade is clamped to the level's maximum, and each grade change reapplies the skin,
 * which also follows the user's grade-style setting through a message listener. Moves tween
 * linearly to the new cell and play start, finish or merge animations by direction. A tile can
 * also be locked and destroyed once its current animation ends.
 */
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Tile : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic _animation;

    private int _grade = 1;
    private Tweener _moveTweener;
    
    private Direction _direction = Direction.Unknown;
    private int _level = 1;

    private Vector2Int _coords;
    private bool _locked = false;

    public int Grade => _grade;
    /// <summary>
    /// A tile counts as moving until its tween completes.
    /// </summary>
    public bool IsMoving => _moveTweener != null;
    public Direction MovingDirection => _direction;
    public Vector2Int Coords => _coords;

    public bool IsLocked => _locked;
    private void Awake()
    {
	    MessagesSystem.AddListener<UserDataPropertyChanged>(OnUserDataPropertyChanged);

    }

    private void OnDestroy()
    {
	    MessagesSystem.RemoveListener<UserDataPropertyChanged>(OnUserDataPropertyChanged);

    }

    private void OnUserDataPropertyChanged(object sender, UserDataPropertyChanged msg)
    {
	    if (msg.Name != "GradesStyle") 
		    return;
	    
	    UpdateSkin();
    }
    
    private void Start()
    {
	    SpawnAnimation();
    }

    public void SetCoords(int x, int y)
    {
	    _coords = new Vector2Int(x, y);
	    transform.localPosition = GetLocal(x, y);
    }

    /// <summary>
    /// Kills any running tween first and updates Coords at once, so Coords reports the destination
    /// while the tile is still travelling. Returns the direction of the move.
    /// </summary>
    public Direction MoveTo(int x, int y, float duration, bool merged)
    {
	    if (_moveTweener != null)
	    {
		    _moveTweener.Kill();
		    _direction = Direction.Unknown;
		    _moveTweener = null;
	    }

	    Vector2Int moveTo = new Vector2Int(x, y);
	    _direction = GetMoveDirection(moveTo);
	    
	    MoveAnimation(_direction, false);

	    _coords = moveTo;
	    _moveTweener = transform.DOLocalMove(GetLocal(_coords.x, _coords.y), duration);
	    _moveTweener.SetEase(Ease.Linear);
	    // When the tween ends, plays the finish or merge animation and clears the moving state.
	    _moveTweener.onComplete += () =>
	    {
		    if (!merged)
		    {
			    MoveAnimation(_direction, true);
		    }
		    else
		    {
			    MergeAnimation(_direction);
		    }
		    
		    _direction = Direction.Unknown;
		    _moveTweener = null;
	    };
	    
	    return _direction;
    }

    /// <summary>
    /// Reapplies the current grade, so both its clamp and its skin follow the new level.
    /// </summary>
    public void SetLevel(int level)
    {
	    int maxLevel = ScriptableSingleton<GameSettings>.Instance.GetLevelsCount();
	    _level = Mathf.Min(level, maxLevel);
	    SetGrade(_grade);
    }

    public TileGradeInfo SetGrade(int grade)
    {
	    int tileMaxValue = ScriptableSingleton<GameSettings>.Instance.GetTileMaxGrade(_level);
	    
	    _grade = Mathf.Min(grade, tileMaxValue);
	    TileGradeInfo info = UpdateSkin();

	    name = $"Tile_{_level}_{_grade}";

	    return info;
    }

    /// <summary>
    /// At the level's maximum the grade stays clamped, but a merge sound still plays if one is
    /// configured.
    /// </summary>
    public void Upgrade()
    {
	    TileGradeInfo info = SetGrade(_grade + 1);
	    if (info.MergeSounds.Length > 0)
	    {
		    SoundId soundId = info.MergeSounds[Random.Range(0, info.MergeSounds.Length)];
		    MonoSingleton<GameApp>.Instance.Sounds.Play(soundId);
	    }
    }

    /// <summary>
    /// Destroys the tile at once when track 0 is idle; otherwise it waits for the current animation
    /// to complete.
    /// </summary>
    public void DestroyAfterAnimation()
    {
	    if (_animation.AnimationState.GetCurrent(0) == null)
	    {
		    Destroy(gameObject);
		    return;
	    }
	    
	    _animation.AnimationState.Complete +=  (TrackEntry trackEntry)  =>
	    {
		    Destroy(gameObject);
	    };
    }

    public void SetOrderMax()
    {
        transform.SetAsLastSibling();
    }

    public void Lock()
    {
	    if (_locked)
	    {
		    return;
	    }

	    _locked = true;
	    _animation.AnimationState.SetAnimation(0, "lock", false);
    }

    /// <summary>
    /// Plays the refusal animation only on locked tiles.
    /// </summary>
    public void LockTry()
    {
	    if (_locked)
	    {
		    _animation.AnimationState.SetAnimation(0, "try", false);
	    }
    }

    /// <summary>
    /// Returns whether the tile was locked, which lets the caller play one unlock sound.
    /// </summary>
    public bool Unlock()
    {
	    if (!_locked)
	    {
		    return false;
	    }
	    
	    _animation.AnimationState.SetAnimation(0, "unlock", false);
	    _locked = false;
	    return true;
    }

    private TileGradeInfo UpdateSkin()
    {
	    TileGradeInfo info = ScriptableSingleton<GameSettings>.Instance.GetTileGradeInfo(_level, _grade);
	    string skin = info.SkinName;

	    // The Power style uses skin names with a "v2" prefix.
	    if (MonoSingleton<GameApp>.Instance.UserData.GradesStyle == GradeStyleType.Power)
	    {
		    skin = "v2" + skin;
	    }
	    
	    _animation.Skeleton.SetSkin(skin);

	    return info;
    }

    private Vector2 GetLocal(int x, int y)
    {
	    // Y is negated so row indices grow downward; with an offset of 100, cell (2, 1) maps to
	    // (200, -100).
	    return new Vector2(x, -y) * ScriptableSingleton<GameSettings>.Instance.TilesOffset;
    }

    private Direction GetMoveDirection(Vector2Int moveTo)
    {
	    // Horizontal steps are checked before vertical ones, and a positive y step means Down
	    // because rows grow downward.
	    Vector2Int direction = moveTo - _coords;
	    
	    Direction result = Direction.Unknown;
	    if (direction.x > 0)
	    {
		    result = Direction.Right;
	    }
	    else if (direction.x < 0)
	    {
		    result = Direction.Left;
	    }
	    else if (direction.y > 0)
	    {
		    result = Direction.Down;
	    }
	    else if (direction.y < 0)
	    {
		    result = Direction.Up;
	    }

	    return result;
    }

    private void MoveAnimation(Direction dir, bool finish)
    {
	    if (dir == Direction.Unknown)
		    return;

	    // For example, Right gives "right_start" or "right_finish".
	    string anim = dir.ToString().ToLower() + (finish ? "_finish" : "_start");
	    
	    _animation.AnimationState.SetAnimation(0, anim, false);
    }

    private void MergeAnimation(Direction dir)
    {
	    string anim = dir.ToString().ToLower() + "_merge";
	    
	    _animation.AnimationState.SetAnimation(0, anim, false);
    }
    
    private void SpawnAnimation()
    {
	    transform.DOPunchScale(Vector3.one * 0.15f, 0.2f, 10, 1f);
    }

    /// <summary>
    /// Reuses the downward merge animation.
    /// </summary>
    public void UpgradeAnimation()
    {
	    MergeAnimation(Direction.Down);
    }
}
