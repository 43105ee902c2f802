/*
 * Defines a small state machine. set_next makes a state_base subclass the next state and runs its
 * init. Once that state's LoadComplete flag is set, run_state swaps it in: it releases the old
 * state and calls post_init on the new one. States are looked up in list_state by the state enum's
 * integer value, so the list order must match the enum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum state {
	intro,
	login,
	max,
}

public abstract class state_base
{
	protected bool load_complete=false;
	public abstract void init();
	public abstract void post_init();
	public abstract void run();
	public abstract void release();

	public bool LoadComplete
	{
		set { load_complete = value; }
		get { return load_complete; }
	}

}

public class state_mgr  : Singleton<state_mgr> {
	bool is_init_;
	state_base cur_, next_;
	List<state_base> list_state = new List<state_base>();

	public void reg_state()
	{
		if (is_init_)
			return;

		is_init_ = true;
	}

	public void run_state()
	{
		// The swap happens before run, so a state that has just become current runs in the same
		// call.
		if( next_!=null && next_.LoadComplete)
		{
			change_state();
		}

		if (cur_ != null)
		{
			cur_.run();
		}
	}

	public void set_next( state _s)
	{
		if ( (int)_s < 0 || (int)_s >= list_state.Count)
		{
			return;
		}

		// A switch is refused while the current state is still loading, or when the target is
		// already current.
		if (cur_ != null)
		{
			if ( cur_.LoadComplete==false)
			{
				Debug.Log("Warning!! current state is not loading.");
				return;
			}
			if ( cur_ == list_state[(int)_s] )
			{
                LOG.error("same state setting!!", "ERROR");
				return;
			}
		}

		next_ = list_state[(int)_s];
		next_.init();

	}

	public void change_state()
	{
		if( cur_!=null )
			cur_.release();

		cur_ = next_;
		next_ = null;

		cur_.post_init();
	}

	public void set_load_complete(state _s)
	{
		if ( (int)_s < 0 || (int)_s >= list_state.Count)
			return;
		list_state[(int)_s].LoadComplete = true;
	}

	public state CurState()
	{
		if (cur_ == null)
			return state.max;

		if (list_state.Count < (int)state.max )
			return state.max;
		
		for (int i = (int)state.login; i < (int)state.max; ++i)
		{
			if (list_state[i] == cur_)
				return (state)i;
		}
		return state.max;
	}

	public void clear()
	{
		cur_ = null;
	}
}
