/*
 * Keeps a stack of menu instances and runs each push, pop and change as a coroutine queued behind
 * earlier ones, so a transition's exit and enter animations finish before the next transition
 * starts. The public calls only enqueue. The first Enqueue while idle starts ProcessQueue, which
 * yields each queued transition in turn and clears the running flag when the queue is empty. A
 * transition exits the current top, updates the stack list and object activation, sends
 * MenuStackChanged through MessagesSystem, then enters the new top. GetMenu supplies each menu by
 * loading its prefab on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stack of open menus. Menus are loaded once from Resources/Menus and kept, inactive while
/// closed; transitions run one after another in the order they were asked for.
/// </summary>
public class MenuManagerUI : MonoSingleton<MenuManagerUI>
{
    /// <summary>
    /// Menu instances by type; an entry whose object has been destroyed fails the null check in
    /// GetMenu and is loaded again.
    /// </summary>
    private readonly Dictionary<MenuType, BaseMenuUI> _menus = new Dictionary<MenuType, BaseMenuUI>();
    private readonly List<BaseMenuUI> _stack = new List<BaseMenuUI>();
    private readonly Queue<IEnumerator> _queue = new Queue<IEnumerator>();
    /// <summary>
    /// True from the first Enqueue until the queue empties, so at most one ProcessQueue runs at a
    /// time.
    /// </summary>
    private bool _running;

    /// <summary>
    /// Open menus, bottom to top.
    /// </summary>
    public IReadOnlyList<BaseMenuUI> Stack => _stack;

    public bool IsBusy => _running;

    /// <summary>
    /// Null when no menu is open.
    /// </summary>
    private BaseMenuUI Top => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

    public void PushMenu(MenuType type, params object[] data)
    {
        Enqueue(PushCoroutine(type, data));
    }

    public void PopMenu()
    {
        Enqueue(PopCoroutine());
    }

    public void ChangeMenu(MenuType type, params object[] data)
    {
        Enqueue(ChangeCoroutine(type, data));
    }

    public bool InStack(MenuType type)
    {
        return _stack.Exists(m => m.Type == type);
    }

    private void Enqueue(IEnumerator transition)
    {
        _queue.Enqueue(transition);

        // A request made while a transition runs only joins the queue; the running loop picks it
        // up.
        if (!_running)
        {
            _running = true;
            StartCoroutine(ProcessQueue());
        }
    }

    private IEnumerator ProcessQueue()
    {
        // The count is checked again after each transition, so requests added meanwhile run in
        // this same loop.
        while (_queue.Count > 0)
            yield return _queue.Dequeue();

        _running = false;
    }

    private IEnumerator PushCoroutine(MenuType type, object[] data)
    {
        var menu = GetMenu(type);
        // Pushing a menu that is already anywhere in the stack, or one with no prefab, does
        // nothing.
        if (menu == null || _stack.Contains(menu))
            yield break;

        var top = Top;
        if (top != null)
            yield return top.Exit(StackOperation.Push, menu);

        yield return Open(menu, StackOperation.Push, top, data);
    }

    private IEnumerator PopCoroutine()
    {
        var top = Top;
        if (top == null)
            yield break;

        // The menu below is taken before removal so it can be named as the target of Exit and then
        // entered again with an empty data array.
        var under = _stack.Count > 1 ? _stack[_stack.Count - 2] : null;
        yield return top.Exit(StackOperation.Pop, under);

        _stack.Remove(top);
        top.gameObject.SetActive(false);
        // Listeners hear of the removal before the menu below runs its Enter.
        StackChanged();

        if (under != null)
            yield return under.Enter(StackOperation.Pop, top, new object[0]);
    }

    private IEnumerator ChangeCoroutine(MenuType type, object[] data)
    {
        var menu = GetMenu(type);
        var top = Top;
        // Only the top menu may be changed into itself (entered again with new data).
        if (menu == null || (_stack.Contains(menu) && menu != top))
            yield break;

        // Unlike a push, a change removes and deactivates the old top. When the menu is the top
        // itself, it is removed here and then added back and entered again by Open with the new
        // data.
        if (top != null)
        {
            yield return top.Exit(StackOperation.Change, menu);

            _stack.Remove(top);
            top.gameObject.SetActive(false);
        }

        // fromMenu is the replaced top, or null if the stack was empty.
        yield return Open(menu, StackOperation.Change, top, data);
    }

    private IEnumerator Open(BaseMenuUI menu, StackOperation operation, BaseMenuUI fromMenu, object[] data)
    {
        // The menu is added and activated before Enter so that it is the top while its open
        // animation plays; SetAsLastSibling draws it above the other menus under this transform.
        _stack.Add(menu);
        menu.gameObject.SetActive(true);
        menu.transform.SetAsLastSibling();
        StackChanged();

        yield return menu.Enter(operation, fromMenu, data);
    }

    private void StackChanged()
    {
        MessagesSystem.Send(this, new MenuStackChanged());
    }

    private BaseMenuUI GetMenu(MenuType type)
    {
        if (_menus.TryGetValue(type, out var menu) && menu != null)
            return menu;

        // The path is built from the enum name: MenuType.NewGame loads "Menus/NewGame".
        var prefab = Resources.Load<BaseMenuUI>("Menus/" + type);
        if (prefab == null)
        {
            Debug.LogErrorFormat("Menu [{0}] not found!", type);
            return null;
        }

        menu = Instantiate(prefab);
        // New instances start inactive under the manager and are activated only by Open.
        menu.transform.SetParent(transform);
        menu.gameObject.SetActive(false);
        _menus[type] = menu;

        return menu;
    }
}
