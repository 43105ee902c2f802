using UnityEngine;

/// <summary>
/// A command run on main_loop. Execute(int) takes a slot index and by default runs Execute().
/// </summary>
public abstract class Cmd {
	public abstract void Execute();

	public virtual void Execute(int index_) {
		Execute();
	}
}

/// <summary>
/// A command main_loop runs once Time_, the seconds left, reaches zero.
/// </summary>
public abstract class CmdTime : Cmd {
	public float Time_;
}
