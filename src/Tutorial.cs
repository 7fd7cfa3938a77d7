using UnityEngine;

/// <summary>
/// One lesson of the lesson level. Once armed by BeginEnterCheck it waits for its enter event and
/// runs its enter actions, then waits for its exit event, runs its exit actions and is finished.
/// An event is a TutorialManager event whose number (trigger or button id) equals the param, a
/// kill count reaching the param, or a time in seconds passing; None happens at once.
/// </summary>
[System.Serializable]
public class Tutorial
{
	public enum Event
	{
		None,
		Trigger,
		PressButton,
		DestroyChest,
		PickMoney,
		PickWeapon,
		Kill,
		Time,
	}

	enum Step
	{
		Idle,
		Enter,
		Exit,
		Done,
	}

	public string _id;
	public bool _enable = true;
	public Event _enterEvent;
	public float _enterParam;
	public TutorialAction[] _enterActions = new TutorialAction[0];
	public Event _exitEvent;
	public float _exitParam;
	public TutorialAction[] _exitActions = new TutorialAction[0];

	Step _step;
	bool _happened;
	float _timer;

	public bool Finish
	{
		get { return _step == Step.Done; }
	}

	public void Reset()
	{
		_step = Step.Idle;
		_happened = false;
	}

	public void BeginEnterCheck()
	{
		Wait(Step.Enter);
	}

	public void Update()
	{
		if (_step != Step.Enter && _step != Step.Exit)
			return;

		Event waited = _step == Step.Enter ? _enterEvent : _exitEvent;
		float param = _step == Step.Enter ? _enterParam : _exitParam;
		_timer += Time.deltaTime;
		if (waited == Event.None
			|| (waited == Event.Time && _timer >= param)
			|| (waited == Event.Kill && TutorialManager.Instance.TotalKill >= param))
		{
			_happened = true;
		}
		if (!_happened)
			return;

		if (_step == Step.Enter)
		{
			TutorialManager.Instance.EnterTutorialLevel(this);
			Wait(Step.Exit);
		}
		else
		{
			_step = Step.Done;
			TutorialManager.Instance.ExitTutorialLevel(this);
		}
	}

	void Wait(Step step)
	{
		_step = step;
		_happened = false;
		_timer = 0f;
		TutorialManager manager = TutorialManager.Instance;
		Event waited = step == Step.Enter ? _enterEvent : _exitEvent;
		int param = (int)(step == Step.Enter ? _enterParam : _exitParam);
		switch (waited)
		{
		case Event.Trigger:
			manager.OnEventTrigger += id => Happen(step, id == param);
			break;
		case Event.PressButton:
			manager.OnEventPressButton += id => Happen(step, id == param);
			break;
		case Event.DestroyChest:
			manager.OnEventDestroyChest += () => Happen(step, true);
			break;
		case Event.PickMoney:
			manager.OnEventPickMoney += () => Happen(step, true);
			break;
		case Event.PickWeapon:
			manager.OnEventPickWeapon += () => Happen(step, true);
			break;
		}
	}

	void Happen(Step step, bool matches)
	{
		if (_step == step && matches)
		{
			_happened = true;
		}
	}
}
