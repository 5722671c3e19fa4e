/*
 * A finite state machine set up fluently. In(state) returns a builder whose Goto adds a
 * transition, and IfGuard and Execute refine that transition. SwitchState finds the first
 * transition from the current state to the target, checks its guard, runs its action, sets the new
 * state and raises StateChangeEnd. Before Start is called, SwitchState returns NotStarted. Start
 * sets the first state and raises the event with that state as both from and to.
 */
using System;
using System.Collections.Generic;

public class StateMachine<TState> where TState : struct
{
	public enum SwitchStateResult
	{
		Done,
		NotStarted,
		NoTransition,
		GuardRejected
	}

	internal class Transition
	{
		public TState To;
		public Func<bool> Guard;
		public Action Action;
	}

	public class StateBuilder
	{
		private readonly List<Transition> _transitions;

		internal StateBuilder(List<Transition> transitions)
		{
			_transitions = transitions;
		}

		public TransitionBuilder Goto(TState to)
		{
			Transition transition = new Transition {To = to};
			_transitions.Add(transition);
			return new TransitionBuilder(this, transition);
		}
	}

	public class TransitionBuilder
	{
		private readonly StateBuilder _state;
		private readonly Transition _transition;

		internal TransitionBuilder(StateBuilder state, Transition transition)
		{
			_state = state;
			_transition = transition;
		}

		public TransitionBuilder IfGuard(Func<bool> guard)
		{
			Func<bool> previous = _transition.Guard;
			// Guards combine with AND. In IfGuard(a).IfGuard(b), a runs first and b is skipped
			// when a is false.
			_transition.Guard = previous == null ? guard : () => previous() && guard();
			return this;
		}

		public TransitionBuilder Execute(Action action)
		{
			// Actions add up and run in the order they were added.
			_transition.Action += action;
			return this;
		}

		public TransitionBuilder Goto(TState to)
		{
			// Lets one chain add several transitions from the same state, as in
			// In(A).Goto(B).Goto(C).
			return _state.Goto(to);
		}
	}

	private readonly Dictionary<TState, List<Transition>> _states = new Dictionary<TState, List<Transition>>();

	public event Action<TState, TState> StateChangeEnd;

	public TState? CurrentStateId { get; private set; }

	public StateBuilder In(TState state)
	{
		// Calling In twice for one state adds to the same transition list.
		if (!_states.TryGetValue(state, out List<Transition> transitions))
		{
			transitions = new List<Transition>();
			_states.Add(state, transitions);
		}

		return new StateBuilder(transitions);
	}

	public void Start(TState state)
	{
		CurrentStateId = state;
		StateChangeEnd?.Invoke(state, state);
	}

	public SwitchStateResult SwitchState(TState to)
	{
		if (!CurrentStateId.HasValue)
			return SwitchStateResult.NotStarted;

		TState from = CurrentStateId.Value;
		if (!_states.TryGetValue(from, out List<Transition> transitions))
			return SwitchStateResult.NoTransition;

		// When two transitions lead to the same state, the first one added wins.
		Transition transition = transitions.Find(t => EqualityComparer<TState>.Default.Equals(t.To, to));
		if (transition == null)
			return SwitchStateResult.NoTransition;

		if (transition.Guard != null && !transition.Guard())
			return SwitchStateResult.GuardRejected;

		// The action runs while CurrentStateId still holds the old state.
		transition.Action?.Invoke();
		// Set before the event: handlers may switch again from inside it.
		CurrentStateId = to;
		StateChangeEnd?.Invoke(from, to);
		return SwitchStateResult.Done;
	}
}
